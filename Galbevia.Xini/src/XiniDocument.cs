/*
 * Reads and edits an XML file like an INI file: the root element holds section elements with a
 * name attribute, and each section holds item elements with name and value attributes. The
 * constructor creates the file if it is missing, loads it and fills Sections with the section
 * names. Every later lookup runs XPath against the loaded XmlDocument, with names quoted through
 * XPathLiteral. Each change to the tree is saved to the file at once, and adding or removing a
 * section also updates the Sections array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;


namespace Galbevia.Xini
{
    /// <summary>
    /// Represent an XIni Document which can read and write the data to and from an Xini file format.
    /// </summary>
    public class XiniDocument
    {
        private bool loaded = false;
        private XmlDocument xdoc;
        /// <summary>
        /// Path that every save writes to. It is set only after a successful load, so it stays
        /// empty if loading failed.
        /// </summary>
        private string _filename = "";


        public bool Loaded
        {
            get { return loaded; }
            set { loaded = value; }
        }


        private string[] sections;
        public string[] Sections
        {
            get { return sections; }
            set { sections = value; }
        }

        private Dictionary<string, string> keysPair;
        public Dictionary<string, string> KeysPair
        {
            get { return keysPair; }
            set { keysPair = value; }
        }


        public XiniDocument( string filename)
        {
            // A missing file is first written out with just an empty xini root, so the load below
            // has a file to read.
            if (!File.Exists(filename))
            {
                xdoc = new XmlDocument();                
                xdoc.AppendChild(xdoc.CreateElement("xini"));
                xdoc.Save(filename); 
            }

            if (File.Exists(filename))
            {
                try
                {
                    xdoc = new XmlDocument();
                    // With no resolver, loading does not fetch external resources such as a DTD
                    // that the file refers to.
                    xdoc.XmlResolver = null;
                
                    xdoc.Load(filename);
                    // Only a root named "xini" in any letter case fills Sections; otherwise
                    // Sections stays null and Loaded is still set to true. An XML declaration
                    // before the root is skipped.
                    if (xdoc.DocumentElement.Name.ToLower() == "xini")
                    {
                        XmlNodeList xsections = xdoc.SelectNodes("xini/section/@name");
                        sections = new string[xsections.Count];
                        for (int i = 0; i < xsections.Count; i++)
                        {
                            sections[i] = xsections[i].Value;
                        }
                    }
                    _filename = filename;
                    loaded = true;
                }
                catch
                {
                    // If loading or parsing fails, Loaded is false and _filename is left empty.
                    loaded = false;
                }
            }
        }

        /// <summary>
        /// Wraps a value as an XPath string literal so that quotes in names cannot break a query.
        /// O'Neil has a single quote, so it goes in double quotes. a'b"c has both kinds, so it
        /// becomes concat('a', "'", 'b"c'). Null becomes the empty literal.
        /// </summary>
        private static string XPathLiteral(string value)
        {
            if (value == null) return "''";
            if (!value.Contains("'")) return "'" + value + "'";
            if (!value.Contains("\"")) return "\"" + value + "\"";
            return "concat('" + value.Replace("'", "', \"'\", '") + "')";
        }

        public bool SectionExist( string section)
        {
            // The path starts at the document node, so it matches only section elements that are
            // direct children of a root named exactly xini.
            XmlNode sec = xdoc.SelectSingleNode("xini/section[@name=" + XPathLiteral(section) + "]");
            return sec != null;
        }
        

        /// <summary>
        /// Find a section.
        /// </summary>
        public  XmlNode FindSection(string section)
        {
            return xdoc.SelectSingleNode("xini/section[@name=" + XPathLiteral(section) + "]");
        }

        public void AddSection(string section)
        {
            XmlNode sec = FindSection(section);
            if (sec == null)
            {
                CreateSection(section);
            }
        }

        /// <summary>
        /// Removes the first section of that name from the document and from Sections.
        /// </summary>
        public void RemoveSection(string section)
        {
            XmlNode sec = FindSection(section);
            if (sec != null)
            {
                sec.ParentNode.RemoveChild(sec);
                xdoc.Save(_filename);
                // List.Remove drops only the first equal name, just as only one element was
                // removed from the tree.
                List<string> names = new List<string>(sections);
                names.Remove(section);
                sections = names.ToArray();
            }
        }

        public void RemoveKey(string section, string Key)
        {
            // This uses direct child steps only, so an item nested below a section's children is
            // not found here, unlike in WriteKey and ReadKey.
            XmlNode key = xdoc.SelectSingleNode("xini/section[@name=" + XPathLiteral(section) + "]/item[@name=" + XPathLiteral(Key) + "]");
            if (key != null)
            {
                key.ParentNode.RemoveChild(key);
                xdoc.Save(_filename);
            }
        }

        private XmlNode CreateSection( string section)
        {
            XmlElement  sec = xdoc.CreateElement("section");
            XmlAttribute name = xdoc.CreateAttribute("name");
            name.Value = section;
            sec.Attributes.Append(name);
            xdoc.DocumentElement.AppendChild(sec);
            xdoc.Save(_filename);
           

            // Sections grows by one, and the new name goes last, in the same place the element was
            // appended.
            string[] oldSections = (string[])sections.Clone();
            sections = new string[sections.Length+1];
            Array.Copy(oldSections, sections, oldSections.Length);
            sections[sections.Length - 1] = section;

            return sec;
        }

        public void WriteKey(string section, string key, string value)
        {
            try
            {
                // The // steps reach sections and items nested at any depth, and the first match
                // in document order wins.
                XmlNode k = xdoc.SelectSingleNode("xini//section[@name=" + XPathLiteral(section) + "]//item[@name=" + XPathLiteral(key) + "]");
                if (k == null)
                {
                    // When the key is missing, the new item goes into the first section with that
                    // name, which is created if needed.
                    XmlNode sec = xdoc.SelectSingleNode("xini//section[@name=" + XPathLiteral(section) + "]");
                    if (sec == null)
                    {
                        sec = CreateSection(section);
                    }
                    XmlNode item = xdoc.CreateElement("item");
                    XmlAttribute name = xdoc.CreateAttribute("name");
                    name.Value = key;
                    XmlAttribute itemValue = xdoc.CreateAttribute("value");
                    itemValue.Value = value;
                    item.Attributes.Append(itemValue);
                    
                    // The name attribute goes after value.
                    item.Attributes.Append(name);
                    sec.AppendChild(item);
                    
                }
                else
                {
                    // An existing item with no value attribute gets one.
                    ((XmlElement)k).SetAttribute("value", value);
                }
                // The save runs after either branch, so every successful call rewrites the whole
                // file.
                xdoc.Save(_filename);
            }
            catch
            {
                // The caller learns that the key was not written.
                throw;
            }
        }

        public string[] KeysInSection(string section)
        {
            try
            {
                // Names come from every section with that name, in document order, so a name can
                // appear twice. An unknown section gives an empty array.
                XmlNodeList keys = xdoc.SelectNodes("xini//section[@name=" + XPathLiteral(section) + "]//item//@name");
                string[] skeys = new string[keys.Count];
                for (int i = 0; i < keys.Count; i++)
                {
                    skeys[i] = keys[i].Value;
                }
                return skeys;
            }
            catch { return null;  }
        }

        public string ReadKey(string section, string key)
        {
            try
            {
                // A missing section, key or value attribute leaves item null. The resulting
                // exception is caught and null is returned, so null covers all three cases.
                XmlNode item = xdoc.SelectSingleNode("xini//section[@name=" + XPathLiteral(section) + "]//item[@name=" + XPathLiteral(key) + "]/@value");
               
                return item.Value;
            }
            catch
            {
                return null;
            }
        }
    }
}
