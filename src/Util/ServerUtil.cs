/*
 * Holds the server base URL in one public static field that other code can read or replace at
 * runtime.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Net.Sockets;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using LitJson;

namespace Util {
	public static class ServerUtil {
		static public string		strServerURL = "http://localhost:3000";
	};
};
