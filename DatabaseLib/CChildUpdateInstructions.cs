/*
 * Stores one update instruction row with a type, element and execution status from the enums
 * nested in CUpdateInstructions, plus pi4UpdateInstractionParent, an error reason, a name and a
 * creation time.
 */
using System;
using SQLite;

using Fennenix.Mobil.BaseLib;

namespace DatabaseLib
{
	[Serializable]
	public class CChildUpdateInstructions
	{
		[PrimaryKey, AutoIncrement]
		public int pi4OId { get; set; }
		public CUpdateInstructions.EUpdateInstructionType peType { get; set; }
		public CUpdateInstructions.EUpdateInstructionElement peElement { get; set; }
		public CUpdateInstructions.EUpdateInstructionExecute peExecuteStatus { get; set; }

		public int pi4UpdateInstractionParent { get; set; }
		public string psErrorReason { get; set; }

		public DateTime pdCreationDate { get; set; }
		public string psName { get; set; }
	}
}
