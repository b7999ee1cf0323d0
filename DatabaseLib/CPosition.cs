/*
 * Represents one order position as an SQLite row linked to its order through pi4OrderOId, carrying
 * package, weight, pallet, signature and numbering fields. Its status list and order are loaded
 * lazily under the CSQL lock and then cached. Its package units are queried again on every read.
 * Clone gives a deep copy through binary serialization.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Fennenix.Mobil.BaseLib;
using SQLite;

namespace DatabaseLib
{
    [Serializable]
    public class CPosition
	{
		private List<CPackageUnit> m_xlPackageUnitList;
		private COrder m_Order;
		private List<CStatus> m_xlStatus;
        [PrimaryKey][AutoIncrement]
        public int pi4OId { get; set; }
        public int pi4Server4OId { get; set; }
        public string psPackageCode { get; set; }
        public string psContentDesc { get; set; }
        public string psTLPackageCode { get; set; }

        public double pr8GrossWeight { get; set; }
        public double pr8FreightWeight { get; set; } //CW Cubic-Weight /  Volumenschwer Feld: VOL_WEIGHT
        public int pi4NoPackagesOnPaletts { get; set; }  // Auftragsstandard is 0
        public int pi4KindOfPackageOnPaletts { get; set; }     // 1 - horizontal 2 - stacked
	    public string psSignAndNo { get; set; }
        public string psSignature { get; set; }
        public string psSignatureAsText { get; set; }
        public int pi4Adjustment { get; set; }                    // 0 ergaenzung 2 vorhandener auftrag ausgeliefert
        public int pi4PosNo { get; set; }                         // Position No.
        public int pi4ChangedPosNo { get; set; }                  // Position No. after Delivery
        public int pi4OrderOId { get; set; }
        public string psLoadUnit { get; set; }
        public int pi4Amount { get; set; }                        // Paket Anzahl. Auftragsstandard = 1
        public int pi4AmountUnits { get; set; }                   // Palette Anzahl.Auftragsstandard = 0.
        public bool isPosNumChanged { get; set; }
        public string psPartNr { get; set; }                      // Exchange "Old Part No" with "Cross Ref. to Seller"
		/// <summary>
		/// Unlike the package-unit list, this is loaded once and then kept. Statuses added
		/// afterwards are not seen by this instance.
		/// </summary>
		[Ignore]
		public List<CStatus> pxlStatus {

	    get {
	        if (m_xlStatus == null) {
		        using (CSQL.LockDb ()) {
                        m_xlStatus = CSQL.pDBLocked.Table<CStatus>().Where(status => status.pi4PositionOId == this.pi4OId).ToList();
	                }
	            }	

		return m_xlStatus;
	    }
		}

		[Ignore]
	    public bool pbIsAdjustment
	    {
	        // Any nonzero value counts, so both 1 and 2 report true.
	        get{ return pi4Adjustment != 0; }
	    }

	    [Ignore]
	    public bool pbStatusExists
	    {
	        // After the first read this count comes from the cached list, not from a fresh query.
	        get {return pxlStatus.Count > 0;}
	    }

        public COrder pOrder
		{
			get
		    {
		        // The order is cached after a successful lookup. A zero or unmatched pi4OrderOId
		        // still runs a query on each read and returns null.
		        if (m_Order == null) 
                {
		            using (CSQL.LockDb ()) 
                    {
                        m_Order = CSQL.pDBLocked.Table<COrder>().Where(pos => pos.pi4OId == this.pi4OrderOId).FirstOrDefault();
		            }
		        }	
			    return m_Order;
		    }
		}

        public bool pbIsManuellAdded { get; set; }

        public CPosition()
		{

		}

        /// <summary>
        /// The float weights are widened to the double properties, so a value like 0.1f is stored
        /// as its float approximation rather than as exact 0.1.
        /// </summary>
        public CPosition(int i4OrderOId, string sPackageCode, float r8GrossWeight, float r8FreightWeight, int i4PackageCountOnPallets)
        {
            pi4OrderOId = i4OrderOId;
            psPackageCode = sPackageCode;
            pr8GrossWeight = r8GrossWeight;
            pr8FreightWeight = r8FreightWeight;
            pi4NoPackagesOnPaletts = i4PackageCountOnPallets;
        }

		public List<CPackageUnit> pxlPackageUnits 
		{ 
			
				get {
					// A new list is built on every get, so callers may change it without touching
					// any stored state. Changes to its elements still go to the same CPackageUnit
					// objects.
					m_xlPackageUnitList = new List<CPackageUnit>();
				
					List<CPackageUnit>lstPackageUnits = null;
					
					using (CSQL.LockDb ()) {
						lstPackageUnits = CSQL.pDBLocked.Table<CPackageUnit> ().Where(p => p.pi4PositionOId == this.pi4OId).ToList();
					}
					
					if(lstPackageUnits != null) {
						foreach (CPackageUnit item in lstPackageUnits) {
							m_xlPackageUnitList.Add(item);	
						}
					}
						
				return m_xlPackageUnitList;
			}
		}
		/// <summary>
		/// Deep Clone method. NOTE: ALL Classes and subclasses muss have the Serializable Attribute
		/// </summary>
		public static T Clone<T>(T source) {
			if (!typeof(T).IsSerializable) {
				throw new ArgumentException("The type must be serializable.", "source");
			}
			
			// Don't serialize a null object, simply return the default for that object
			if (Object.ReferenceEquals(source, null)) {
				return default(T);
			}
			
			IFormatter formatter = new BinaryFormatter();
			Stream stream = new MemoryStream();
			
			using (stream) {
				// The whole graph below source is serialized, including cached fields such as
				// m_xlStatus and m_Order when they are already loaded.
				formatter.Serialize(stream, source);
				stream.Seek(0, SeekOrigin.Begin);
				return (T)formatter.Deserialize(stream);
			}
		}
	}

}
