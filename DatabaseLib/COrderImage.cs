/*
 * An SQLite row that links one image file, with its name, description and path, to an order
 * through pi4OrderId.
 */
using System;
using SQLite;

namespace DatabaseLib
{
    [Serializable]
	public class COrderImage
    {
	[PrimaryKey][AutoIncrement]
	public int pi4OId { get; set; }
	public int pi4OrderId { get; set; }
	
	public string psFileName { get; set; }
	public string psDescription { get; set; }
	public string psImagePath { get; set; }

        public COrderImage()
		{
        }
	}
}
