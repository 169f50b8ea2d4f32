/*
 * Collects, for one base word, the ways existing names relate to it, so that a unique word can be
 * made. Each name offered through HandleItem is compared with the base name. An exact match sets
 * ExistsSameName, and other related names add their suffix to Suffixes, which GetSuffixArray
 * returns as strings for COBOLCodeUtil.SuffixWord.
 */
namespace Pelvitia.COBOL.CodeDom.Generator
{
    using System;
    using System.Collections;

    public class WordSuffixCollector : IScanItemsCallBack
    {
        private String baseName;
        private ArrayList suffixes;
        private bool existsSameName;

        public String BaseName
        {
            get { return baseName; }
            set
            {
                if (value == null) throw new ArgumentNullException("value");
                baseName = value;
            }
        }

        public ArrayList Suffixes
        {
            get { return suffixes; }
        }

        public bool ExistsSameName
        {
            get { return existsSameName; }
            set { existsSameName = value; }
        }

        public WordSuffixCollector(String baseName)
        {
            if (baseName == null) throw new ArgumentNullException("baseName");
            this.baseName = baseName;
            this.suffixes = new ArrayList();
            this.existsSameName = false;
        }

        /// <summary>
        /// A null name is ignored. A null suffix means the name is unrelated and is skipped; an
        /// empty suffix marks an exact match. The method always returns false.
        /// </summary>
        public virtual bool HandleItem(String name, Object item)
        {
            if (name != null)
            {
                String suffix = COBOLCodeUtil.GetWordSuffix(name, baseName);
                if (suffix != null)
                    if (suffix.Length == 0)
                        existsSameName = true;
                    else
                        suffixes.Add(suffix);
            }
            return false;
        }

        public String[] GetSuffixArray()
        {
            // Returns the suffixes in the order they were collected, duplicates included.
            return (String[])suffixes.ToArray(typeof(String));
        }
    }
}
