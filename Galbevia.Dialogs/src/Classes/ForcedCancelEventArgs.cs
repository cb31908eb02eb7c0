/*
 * Cancelable event data that adds nothing to CancelEventArgs except its own type.
 */
using System.ComponentModel;

namespace Galbevia.Dialogs.Classes
{
    public class ForcedCancelEventArgs : CancelEventArgs
    {
        public ForcedCancelEventArgs()
        {
        }


    }
}
