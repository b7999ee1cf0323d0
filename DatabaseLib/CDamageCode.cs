/*
 * Holds a comma-separated list of damage status codes and exposes it split into a list of strings.
 */
using System;
using Fennenix.Mobil.BaseLib;
using SQLite;
using System.Collections.Generic;
using System.Linq;

namespace DatabaseLib
{
    [Serializable]
    public class CDamageCode
    {
        public string psDamageStatusCodes { get; set; }

        private List<CStatus> m_xlStatus;
        private List<string> m_StatusCodes;
        public List<string> pilDmgStatus
        {
            get 
            {
                // Empty entries are dropped, so "A,,B," yields A and B; psDamageStatusCodes must
                // be non-null, and each access builds a new list.
                var lStatusCodes = psDamageStatusCodes.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                m_StatusCodes = new List<string>(lStatusCodes.ToList());
                return m_StatusCodes;
            }
        }
    }
}
