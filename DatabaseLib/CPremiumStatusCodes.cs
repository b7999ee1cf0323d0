/*
 * A serializable holder pairing a numeric status code with a premium code string for one language.
 */
using System;

namespace DatabaseLib
{
    [Serializable]
    public class CPremiumStatusCodes
    {
        public int pi4StatusCode { get; set; }
        public string psPremiumStatusCode { get; set; }
        public string psLanguage { get; set; }

        public CPremiumStatusCodes()
        {

        }
    }
}
