/*
 * Contract for types that read and write their data as XML files.
 */
using UnityEngine;
using Util ;
using System.Xml.Serialization;


interface ITSMDataParser {
	void		LoadXMLData( string xmlFile ) ;
	void		WriteXMLData( string xmlFile ) ;
} ;
