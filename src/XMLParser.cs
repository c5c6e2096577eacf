/*
 * Loads and saves labyrinth levels as XML, converting between a document and a list of ObjectData.
 * ReadXML gets text from a Unity resource, a file under the persistent data path, or a raw path,
 * and ReadXMLLevel walks its LP/L/E elements into objects, filling defaults for missing optional
 * fields. SaveXML writes the same layout back, emitting optional elements only when a value
 * differs from its default or the tag needs them. The isPersistentSource flag decides throughout
 * whether a name is prefixed with the persistent data path or used exactly as given.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Linq;
using System.IO;
using System.Globalization;
using System.Collections.Generic;
using System;

public class XMLParser
{
    /// <summary>
    /// Format version stamped into every saved file; ReadXMLLevel refuses any file whose Version is
    /// higher than this.
    /// </summary>
    private static int version = 1;
 
    /// <summary>
    /// Returns null when the resource or file is missing, or when resource text fails to parse; a
    /// parse failure on a disk file is instead logged and rethrown by the outer catch.
    /// </summary>
    public static System.Xml.Linq.XDocument ReadXML(string fileName, bool isResource, bool isPersistentSource)
    {                                
        try
        {
            if (isResource == true)
            {
                // Resources.Load takes a path relative to a Resources folder, given without its
                // file extension.
                TextAsset textAsset = (TextAsset)Resources.Load (fileName, typeof(TextAsset));

                if (textAsset != null)
                {
                    try
                    {
                        return System.Xml.Linq.XDocument.Parse (textAsset.text);
                    } catch (Exception e)
                    {
                        Debug.Log ("Error in ReadXML, exception = " + e.ToString ());
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            else
            {
				// The persistent path is built first and replaced by the raw name when
				// isPersistentSource is false; e.g. "/lvl.xml" becomes persistentDataPath +
				// "/lvl.xml" only when the flag is true.
				string pathToLoad = getPath(fileName);
				if (isPersistentSource == false)
				{
					pathToLoad = fileName;
				}

                if (File.Exists(pathToLoad))
                {
                    string text = File.ReadAllText(pathToLoad);
                    return System.Xml.Linq.XDocument.Parse (text);
                }
                else
                {
                    Debug.Log("ReadXML - file does not exists");
                    return null;
                }
            }
        }
        catch (System.Exception e)
        {
            Debug.Log("Error in ReadXML e = " + e.ToString());
            throw;
        }
    }

    /// <summary>
    /// Returns null, after a log and a toast, when the document can't be read or its version is too
    /// new; a missing required element (LP, L, Version, T, X, Y) or a malformed number throws and
    /// is rethrown after logging.
    /// </summary>
    public static List<ObjectData> ReadXMLLevel(string fileName, bool isResource, bool isPersistentSource)
    {
        try
        {
            List<ObjectData> objList = new List<ObjectData>();

            System.Xml.Linq.XDocument xmlDoc = ReadXML(fileName, isResource, isPersistentSource);
            if (xmlDoc == null)
            {
                Debug.Log("Fail in Loading Labyrinth level name = " + fileName + " xmlDoc == null");
                Toast.Show(L.failLoadingLabyrinthLevel + " = " + fileName + " xmlDoc == null", 10.0f);
                return null;
            }
            else
            {
                // E.g. with version 1, a file holding Version 2 is refused by the next check,
                // while 0 or 1 loads.
                int levelVersion = int.Parse(xmlDoc.Element("LP").Element("Version").Value);
                if (levelVersion > version) //student cannot load level with bigger version
                {
                    Debug.Log("Error while loading level - it was created in newer version of the game. You should update game to the latest version STRING_NOT_LOCALIZED"); // log message is not localized
                    Toast.Show(L.errorLoadingLevelCreatedInNewerVersion, 10.0f);
                    return null;
                }

                // Descendants finds E elements at any depth under L, in document order, so the
                // list keeps the order the objects were saved in.
                foreach (XElement element in xmlDoc.Element ("LP").Element ("L").Descendants ("E"))
                {
                    ObjectData objData = new ObjectData();

                    objData.tag = element.Element ("T").Value;
                    // float.Parse uses the invariant culture, as do the ToString calls in SaveXML,
                    // so a file reads back correctly under any culture.
                    objData.x = float.Parse (element.Element ("X").Value, CultureInfo.InvariantCulture);
                    objData.y = float.Parse (element.Element ("Y").Value, CultureInfo.InvariantCulture);

                    // Angle and scale fall back to 0 and 1 when absent, matching the values
                    // SaveXML leaves out; rotationSpeed, percentageOfDotsToActivate and color are
                    // left as ObjectData sets them when their elements are missing.
                    XElement xElementAngle = element.Element ("A");
                    if (xElementAngle != null)
                    {
                        objData.angle = float.Parse (xElementAngle.Value, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        objData.angle = 0.0f;
                    }

                    XElement xElementScale = element.Element ("S");
                    if (xElementScale != null)
                    {
                        objData.scale = float.Parse (xElementScale.Value, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        objData.scale = 1.0f;
                    }

                    XElement xElementRotationSpeed = element.Element ("RS");
                    if (xElementRotationSpeed != null)
                    {
                        objData.rotationSpeed = float.Parse (xElementRotationSpeed.Value, CultureInfo.InvariantCulture);
                    }

                    XElement xElementPercentageOfDotsToActivate = element.Element ("PD");
                    if (xElementPercentageOfDotsToActivate != null)
                    {
                        objData.percentageOfDotsToActivate = float.Parse (xElementPercentageOfDotsToActivate.Value, CultureInfo.InvariantCulture);
                    }

                    XElement xElementColor = element.Element ("C");
                    if (xElementColor != null)
                    {
                        Color nc;
						// The hex text is converted back by HexColorField, the counterpart of the
						// ColorToHexWithAlpha call used when saving.
						HexColorField.HexToColor (xElementColor.Value, out nc);
                        objData.color = nc;
                    }

                    objList.Add (objData);
                }

                return objList;
            }
        }
        catch (System.Exception e)
        {
            Debug.Log("Exception in ReadXMLLevel: " + e.ToString());
            throw;
        }
    }

    /// <summary>
    /// Returns false for a null list or any exception while building or writing (logged), true once
    /// the file is written; an empty list still writes a file with Version and an empty L element.
    /// </summary>
    public static bool SaveXML (string fileName, List<ObjectData> objList, bool isPersistentSource)
    {
        if (objList != null) 
        {
            try
            {
                XDocument xmlDocument = new XDocument ();            

                XElement LPEelment = new XElement ("LP");            
                xmlDocument.Add (LPEelment);

                LPEelment.Add (new XElement ("Version", version.ToString()));

                XElement LEelement = new XElement ("L");            
                LPEelment.Add (LEelement);

                foreach (ObjectData objData in objList)
                {
                    XElement EEelement = new XElement ("E");

                    EEelement.Add (new XElement ("T", objData.tag));
                    // Coordinates keep three decimals in the invariant culture, e.g. 1.23456 is
                    // stored as "1.235", so a save and load can shift a position by up to 0.0005.
                    EEelement.Add (new XElement ("X", objData.x.ToString("F3", CultureInfo.InvariantCulture)));
                    EEelement.Add (new XElement ("Y", objData.y.ToString("F3", CultureInfo.InvariantCulture)));

                    // Angle is written only when at least 0.01 away from 0, e.g. 0.004 is dropped
                    // and reads back as 0; gateButton always gets A, even at 0. One decimal is
                    // kept, so 45.26 becomes "45.3".
                    float floatCompareNumber = 0.01f;
                    if (Mathf.Abs(0.0f - objData.angle) >= floatCompareNumber
                        || objData.tag == "gateButton")
                        {
                        EEelement.Add (new XElement ("A", objData.angle.ToString("F1", CultureInfo.InvariantCulture)));
                    }

                    // Scale is omitted when within 0.001 of 1 and reads back as 1; otherwise two
                    // decimals are kept, so 1.004 is still written, as "1.00".
                    floatCompareNumber = 0.001f;
                    if (Mathf.Abs(1.0f - objData.scale) >= floatCompareNumber) 
                    {
                        EEelement.Add (new XElement ("S", objData.scale.ToString ("F2", CultureInfo.InvariantCulture)));
                    }

                    // Rotation speed, gate percentage and color are written only for the cross,
                    // gateButton and brush tags respectively; for any other tag these values are
                    // not saved.
                    if (objData.tag == "cross")
                    {
                        EEelement.Add (new XElement ("RS", objData.rotationSpeed.ToString ("F1", CultureInfo.InvariantCulture)));
                    }
                    

                    if (objData.tag == "gateButton") 
                    {
                        // Three decimals, e.g. 0.75 is stored as "0.750".
                        EEelement.Add (new XElement ("PD", objData.percentageOfDotsToActivate.ToString ("F3", CultureInfo.InvariantCulture)));                       
                    }

                    if (objData.tag == "brush")
                    {
                        EEelement.Add (new XElement ("C", HexColorField.ColorToHexWithAlpha (objData.color)));  
                    }
                    
                    LEelement.Add (EEelement);
                }

				string pathToSave = getPath(fileName);
				if (isPersistentSource == false)
				{
					pathToSave = fileName;
				}

				// Passing false overwrites any existing file; Encoding.UTF8 writes a byte-order
				// mark, which File.ReadAllText in ReadXML detects and strips, and
				// DisableFormatting writes the XML without indentation.
				StreamWriter stWriter = new StreamWriter (pathToSave, false, System.Text.Encoding.UTF8);
                xmlDocument.Save (stWriter, SaveOptions.DisableFormatting);
                stWriter.Close ();
                return true;
            }
            catch (System.Exception e)
            {
                Debug.Log("Exception in SaveXML: " + e.ToString());
                return false;
            }
        }

        return false;
    }


    /// <summary>
    /// Uses the same path rule as ReadXML; any exception is logged and reported as false.
    /// </summary>
    public static bool FileExist (string fileName, bool isPersistentSource)
    {
        try
        {
			string pathToCheck = getPath(fileName);
			if (isPersistentSource == false)
			{
				pathToCheck = fileName;
			}

            return File.Exists(pathToCheck);
        }
        catch (System.Exception e)
        {
            Debug.Log("Exception while checking if file exists e = " + e.ToString());
            return false;
        }
    }

    /// <summary>
    /// Returns true even when the file did not exist, since File.Delete does not throw for a
    /// missing file; false only when deletion throws, e.g. for a missing directory or a file in
    /// use.
    /// </summary>
    public static bool FileDelete(string fileName, bool isPersistentSource)
    {
        try
        {
			string pathToDelete = getPath(fileName);
			if (isPersistentSource == false)
			{
				pathToDelete = fileName;
			}

            File.Delete(pathToDelete);
            return true;
        }
        catch (System.Exception e)
        {
            Debug.Log("Exception while FileDelete e = " + e.ToString());
            return false;
        }     
    }

	/// <summary>
	/// Plain concatenation with no separator added, so fileName needs a leading '/'; e.g. "/a.xml"
	/// gives persistentDataPath + "/a.xml", while "a.xml" would be glued onto the folder name.
	/// </summary>
	public static string getPath(string fileName)
    {
        return Application.persistentDataPath + fileName;
    }  

    /// <summary>
    /// Drops the last five characters, cuts at the last '/', then appends "/Documents"; e.g.
    /// "/var/App/Documents" becomes "/var/App/Docu", then "/var/App", then "/var/App/Documents". A
    /// path shorter than five characters, or with no '/' left, makes Substring throw.
    /// </summary>
    private static string GetiPhoneDocumentsPath() 
    {
      string path = Application.persistentDataPath.Substring(0, Application.persistentDataPath.Length - 5);
      path = path.Substring(0, path.LastIndexOf('/'));
      return path + "/Documents";
    }
}
