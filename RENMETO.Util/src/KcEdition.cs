using System;
using System.Xml.Serialization;
using System.Xml.Schema; 

namespace RENMETO.Util
{
    /// <summary>
    /// 软件版本
    /// </summary>
    public enum KcEdition
    {
        /// <summary>
        /// Default value 0, used when no edition is known.
        /// </summary>
        edition_unknown,
        /// <summary>
        /// Document Production Suite Professional
        /// </summary>
        edition_desktop,

        /// <summary>
        /// Document Production Suite Office
        /// </summary>
        edition_office,

        /// <summary>
        /// Document Capture Pro Capture
        /// </summary>
        edition_pro_scan,

        /// <summary>
        /// Document Capture Pro Batch Locator
        /// </summary>
        edition_pro_index,
      
        /// <summary>
        /// Document Capture Pro Full Version
        /// </summary>
        edition_pro_server,

        /// <summary>
        /// Trial edition has Enterprise License core functions.
        /// </summary>
        edition_trial,

        /// <summary>
        /// Lite edition.
        /// </summary>
        edition_lite,

        /// <summary>
        /// Network edition.
        /// </summary>
        edition_network,

        /// <summary>
        ///  used on user computer but no license need
        /// </summary>
        edition_oem,

        /// <summary>
        /// used on user computer
        /// </summary>
        edition_auto_import
    }
}
