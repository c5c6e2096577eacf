/*
 * Holds player settings and best labyrinth times, and saves them as XML to a main file and a
 * backup file. Save builds the XML, shifts its characters with EncDec and writes UTF-8 bytes. Load
 * reverses the shift, parses each element and returns null on any failure, so the parameterless
 * Load falls back from the main file to the backup. Every new Global reads GameController.instance
 * for its system language, so that instance must exist.
 */
using UnityEngine;
using System;
using System.Xml.Linq;
using System.IO;
using System.Globalization;
using System.Collections.Generic;
using System.Text;

[System.Serializable]
public class Global {
	
	public Dictionary<string,float>		bestTimesLabyrinthLevels;
	public Language 					language;

    public bool                         ppb;
    public bool                         showFPS;
	public bool	showTimerInLabyrinthMode;
	
	public float                   accelCorrectX;
	public float                   accelCorrectY;

	
	/// <summary>
	/// Russian and Ukrainian choose RU and any other language chooses EN. Fields not set here keep
	/// their defaults, such as false for showFPS and zero for both corrections.
	/// </summary>
	public Global(SystemLanguage systemLanguage) {
		bestTimesLabyrinthLevels = new Dictionary<string, float>();
		
        ppb = false;
        showTimerInLabyrinthMode = true;
		
		if (systemLanguage == SystemLanguage.Russian || systemLanguage == SystemLanguage.Ukrainian) {
			language = Language.RU;
		} else {
			language = Language.EN;
		}
	}

    private static int shift = 33;
    private static string globalFileName = "s.ser";
    private static string globalBackupFileName = "sb.ser";
    
    /// <summary>
    /// Written into every save; Load rejects files whose version is higher than this.
    /// </summary>
    private static int version = 1;


    /// <summary>
    /// Returns true if either write succeeds. With saveAlsoToBackup false the backup is not
    /// written, and only the main result counts.
    /// </summary>
    public static bool Save(Global global, bool saveAlsoToBackup = true){

        if (global != null) {
            bool ok = Save(global, globalFileName);
            bool okBack = saveAlsoToBackup && Save(global, globalBackupFileName);
            return ok || okBack;
        } else {
			return false;
		}
    }

    public static bool Save(Global global, string filename)
    {
        try
        {
            XDocument doc = new XDocument();
            XElement root = new XElement("Global");
            doc.Add(root);
            
            root.Add(new XElement("version", version.ToString()));
            root.Add(new XElement("language", global.language.ToString()));
            root.Add(new XElement("ppb", global.ppb.ToString()));
            root.Add(new XElement("showFPS", global.showFPS.ToString()));
            root.Add(new XElement("showTimerInLabyrinthMode", global.showTimerInLabyrinthMode.ToString()));
            // Writes floats with three decimals in invariant culture, so 1.23456 becomes "1.235"
            // whatever the device locale.
            root.Add(new XElement("accelCorrectX", global.accelCorrectX.ToString("F3", CultureInfo.InvariantCulture)));
            root.Add(new XElement("accelCorrectY", global.accelCorrectY.ToString("F3", CultureInfo.InvariantCulture)));
			
			XElement srl = new XElement("bestTimesLabyrinthLevels");
            root.Add(srl);
            foreach(KeyValuePair<string, float> e in global.bestTimesLabyrinthLevels) {
				XElement pair = new XElement("p");
				pair.Add(new XElement("k", e.Key));
                pair.Add(new XElement("v", e.Value.ToString("F3", CultureInfo.InvariantCulture)));
                srl.Add(pair);
            }

			string path = XMLParser.getPath(filename);

			string buf = doc.ToString(SaveOptions.DisableFormatting);
		
            // Shifts each character from 32 to 255 by 33 before writing; Load undoes this with enc
            // set to false.
            buf = EncDec(buf, shift);

            File.WriteAllBytes(path, Encoding.UTF8.GetBytes(buf));
            return true;
        }
        catch (Exception e)
        {
            Debug.Log("Exception in Save settings: " + e.ToString());
			Toast.Show("Exception in Save settings: " + e.ToString());
            return false;
        }
    }

    /// <summary>
    /// Returns a default Global only when neither file exists. Otherwise a failed main load falls
    /// back to the backup, whose result may itself be null.
    /// </summary>
    public static Global Load(bool saveAlsoToBackup = true) {
        if (!File.Exists(XMLParser.getPath(globalFileName)) && !File.Exists(XMLParser.getPath(globalBackupFileName))) {
            Debug.Log ("Failed to load settings, file doesn't exist. Created new global.");
            return new Global(GameController.instance.systemLanguage);
        }
        Global global = Load(globalFileName);
        if (global != null) {
            return global;
        } else {
            return Load(globalBackupFileName);
        }
    }

    public static Global Load(string filename)
    {
		Global global = new Global(GameController.instance.systemLanguage);
        try
        {

            XDocument doc = XDocument.Parse(EncDec(File.ReadAllText(XMLParser.getPath(filename)), shift, false));
            string strloaded_version = doc.Element("Global").Element("version").Value;
            int loaded_version = int.Parse(strloaded_version);

            // Files with an equal or lower version are read with the current element layout; a
            // missing element throws and is caught below.
            if (loaded_version > version)
            {
                Debug.Log("Error in load settings. Version of settings is higher than that of the game");
                Toast.Show(L.errorLoadSettings);
                return null;
            }
			string language = doc.Element("Global").Element("language").Value;
			// An unrecognized language name, compared case-sensitively, falls back to EN instead
			// of failing the load.
			if (Enum.IsDefined(typeof(Language), language)) {
				global.language = (Language) Enum.Parse(typeof(Language), doc.Element("Global").Element("language").Value); 
			} else {
				global.language = Language.EN; 
			}
            global.ppb = bool.Parse(doc.Element("Global").Element("ppb").Value);
            global.showFPS = bool.Parse(doc.Element("Global").Element("showFPS").Value);
            global.showTimerInLabyrinthMode = bool.Parse(doc.Element("Global").Element("showTimerInLabyrinthMode").Value);
            global.accelCorrectX = float.Parse(doc.Element("Global").Element("accelCorrectX").Value, CultureInfo.InvariantCulture);
            global.accelCorrectY = float.Parse(doc.Element("Global").Element("accelCorrectY").Value, CultureInfo.InvariantCulture);

            foreach(XElement pair in doc.Element("Global").Element("bestTimesLabyrinthLevels").Descendants("p")) {
				// A repeated key makes Dictionary.Add throw, which the catch turns into a null
				// result.
				global.bestTimesLabyrinthLevels.Add(pair.Element("k").Value, float.Parse(pair.Element("v").Value, CultureInfo.InvariantCulture));
			}
            return global;

        }
        catch (Exception e)
        {
            Debug.Log("Error in load settings. e = " + e.ToString());
			Toast.Show(L.errorLoadSettings + " e = " + e.ToString());
            return null;
        }
    }

    /// <summary>
    /// Maps each character c from 32 to 255 to ((c + shift - 32) % 224) + 32 and copies other
    /// characters unchanged; with enc false the shift is negated. With shift 33, 'A' (65) becomes
    /// 98 ('b'), and decoding 98 gives (98 - 33 - 32) % 224 + 32 = 65.
    /// </summary>
    public static string EncDec(string input, int shift, bool enc = true)
    {
        if (!enc) {
            shift *= -1;
        }
        StringBuilder outStr = new StringBuilder();
        for (int i = 0; i < input.Length; i++)
        {
            if (input[i] > 31 && input[i] < 256) {
                outStr.Append((char)(((input[i] + shift - 32) % 224) + 32));
            } else {
                outStr.Append(input[i]);
            }
        }
        return outStr.ToString();
    }
}
