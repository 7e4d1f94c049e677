/*
 * Downloads an XML document from the configured URL and copies seven text values from it into
 * static fields and PlayerPrefs. Start resets the isCheck flag to 0, then runs SubmitAPI as a
 * coroutine. isCheck becomes 1 only after the fourth child of the document's last node has been
 * read, and showAdMobFull polls that flag before using admob_popup. Each value is read by position
 * in its own try block, so one missing child empties that field without stopping the rest.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

public class api:MonoBehaviour{
	public string value;
	string[] loginData;
	string action;
	string status;
	string message;
	public static string appName;
	public static string store;
	public static string package;
	public static string link_store;
	public static string admob_banner;
	public static string admob_popup;
	public static string ga_key;
	public string url="http://s3.gamestore.example/api/game/public?gstore_id=14&skey=YOUR_SKEY";

	void Start() {
		// PlayerPrefs persists between runs, so this clears a 1 left from an earlier run before
		// the new data arrives.
		PlayerPrefs.SetInt("isCheck",0);
		StartCoroutine( SubmitAPI() );
	}
	void Update(){
	}
	IEnumerator SubmitAPI() {
		WWW www = new WWW(url);
		yield return www;
		// On a network error the coroutine ends here, leaving isCheck at 0 and the static fields
		// unchanged.
		if (!string.IsNullOrEmpty(www.error))
		{ 
			print("Error downloading: " + www.error);
			yield break;
		}
		XmlDocument _doc = new XmlDocument();
		// With a null resolver the parser does not fetch external DTDs or entities named in the
		// response.
		_doc.XmlResolver = null;
		_doc.LoadXml(www.text);
		
		// Every child of the last top-level node is visited, but only the one at index 3 is
		// parsed; the others fall to default.
		XmlNodeList list=_doc.LastChild.ChildNodes;
		for(int k=0;k<list.Count;k++){
			XmlNode dataNode=list[k];
			switch(k){
			case 3:
				try
				{
					// Children 0 to 6 map in order to appName, store, package, link_store,
					// admob_banner, admob_popup and ga_key.
					appName=dataNode.ChildNodes[0].InnerText;
					PlayerPrefs.SetString("appName",appName);
				}
				catch(System.Exception ex)
				{
					print("----"+ex);
					// A missing index throws; the field becomes empty, and the saved PlayerPrefs
					// value keeps its old content.
					appName=string.Empty;
				}
				try
				{
					store=dataNode.ChildNodes[1].InnerText;
					PlayerPrefs.SetString("store",store);
				}
				catch(System.Exception ex)
				{
					print("----"+ex);
					store=string.Empty;
				}
				try
				{
					package=dataNode.ChildNodes[2].InnerText;
					PlayerPrefs.SetString("package",package);
				}
				catch(System.Exception ex)
				{
					print("----"+ex);
					package=string.Empty;
				}
				try
				{
					link_store=dataNode.ChildNodes[3].InnerText;
					PlayerPrefs.SetString("link_store",link_store);
				}
				catch(System.Exception ex)
				{
					print("----"+ex);
					link_store=string.Empty;
				}
				try
				{
					admob_banner=dataNode.ChildNodes[4].InnerText;
					PlayerPrefs.SetString("admob_banner",admob_banner);
				}
				catch(System.Exception ex)
				{
					print("----"+ex);
					admob_banner=string.Empty;
				}
				try
				{
					admob_popup=dataNode.ChildNodes[5].InnerText;
					PlayerPrefs.SetString("admob_popup",admob_popup);
				}
				catch(System.Exception ex)
				{
					print("----"+ex);
					admob_popup=string.Empty;
				}
				try
				{
					ga_key=dataNode.ChildNodes[6].InnerText;
					PlayerPrefs.SetString("ga_key",ga_key);
				}
				catch(System.Exception ex)
				{
					print("----"+ex);
					ga_key=string.Empty;
				}
				// This is set even when some fields failed, so readers must cope with empty
				// values.
				PlayerPrefs.SetInt("isCheck",1);
				break;

			default:
				break;
			}
		}
	}
}
