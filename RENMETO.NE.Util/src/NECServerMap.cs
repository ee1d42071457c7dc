using System.Xml.Serialization;
using System.Collections;
using RENMETO.NE.Util.XML;

namespace RENMETO.NE.Util
{
	#region ServerMap Data Structures class definitions
	//This class is used to represent the XML file that holds the RENMETO Server Map
	//contains 1 or more RENMETO Servers either in the Base Map or in Submaps
	[XmlRoot("RENMETO_Server_Map", Namespace="", IsNullable=false)]
	public class NECServerMap
	{
		/// <summary>
		/// The item type must be declared because ArrayList is untyped. It serializes as a Servers
		/// element holding Server elements.
		/// </summary>
		[XmlArrayItem("Server", typeof(NECServer))]
		[XmlArray("Servers")]
		public ArrayList arrNECServers = new ArrayList();
		
	}

	#endregion
}
