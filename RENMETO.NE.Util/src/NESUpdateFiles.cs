/*
 * Defines an XML-serializable tree of setup directories: a NESSetups root holds NESSetup entries
 * under SetupDirectories, each with Files and Folders lists, and NESFolder nests Files and Folders
 * recursively. The typeof arguments on XmlArrayItem tell XmlSerializer which element types the
 * untyped ArrayLists hold and what each element is named.
 */
using System;
using System.Collections;
using System.Xml.Serialization;

namespace RENMETO.NE.Util
{
	// ======================================================== //
	//                   NESSetups - NESSetup - NESFile         //
	// ======================================================== //
	[XmlRoot("NESSetups", Namespace="", IsNullable=false)]
	public class NESSetups
	{
		[XmlAttribute()] public string Synchronized;
		[XmlAttribute(DataType="dateTime")] public DateTime TimeStamp;
		[XmlArray("SetupDirectories"), XmlArrayItem("NESSetup",typeof(NESSetup))] 
		public ArrayList arrNESSetups = new ArrayList();

		public NESSetups() {}

		/// <summary>
		/// Returns DateTime.Compare's result: negative when TimeStamp is earlier than dIn, zero
		/// when equal, positive when later.
		/// </summary>
		public int compareDate(DateTime dIn)
		{
			return DateTime.Compare(TimeStamp, dIn);
		}
	}

	[Serializable()]
	public class NESSetup
	{
		[XmlAttribute()] public string Directory;
		[XmlAttribute(DataType="dateTime")] public DateTime TimeStamp;
		[XmlArray("Files"),XmlArrayItem("File",typeof(NESFile))] 
		public ArrayList arrFiles = new ArrayList();
		[XmlArray("Folders"),XmlArrayItem("Folder",typeof(NESFolder))] 
		public ArrayList arrJobFolders = new ArrayList();


		public NESSetup() {}

		public int compareDate(DateTime dIn)
		{
				return DateTime.Compare(TimeStamp, dIn);
		}
	}

	[Serializable()]
	public class NESFolder
	{
		public string FolderName;
		[XmlArray("Files"),XmlArrayItem("File",typeof(NESFile))] 
		public ArrayList arrFiles = new ArrayList();
		[XmlArray("Folders"),XmlArrayItem("Folder",typeof(NESFolder))] 
		public ArrayList arrSubFolders = new ArrayList();
		public NESFolder() {}
	}
}
