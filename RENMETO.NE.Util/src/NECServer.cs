using System;
using System.Xml.Serialization;

namespace RENMETO.NE.Util
{
	/// <summary>
	/// Server connection details as serialised to XML. Type is written as an attribute and the
	/// other fields as elements.
	/// </summary>
	[Serializable()]
	public class NECServer
	{
		[XmlAttribute()]  public string Type;

		public String ServerName;              //UNC name of server
		public String ConnProtocol;            //e.g. FTP or HTTP
		public String ConnPath;                //connection path of server
		public String UserName;
		public String Password;

		public NECServer() {}
	}
}
