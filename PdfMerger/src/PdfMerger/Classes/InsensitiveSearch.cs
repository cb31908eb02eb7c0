/*
 * Case-insensitive equality predicate against one shared static search string, which callers set
 * before matching.
 */
using System;

namespace PdfMerger.Classes
{
    public static class InsensitiveSearch
    {
        public static string SearchValue = "";
        public static bool InsensitivePredicate(string p)
        {
            if (SearchValue.ToLower() == p.ToLower())
                return true;
            else 
                return false;
        }
    }
}
