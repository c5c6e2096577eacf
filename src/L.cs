/*
 * Loads a per-language table of UI texts from an XML resource and offers it both as a keyed lookup
 * and as a set of static string fields. init reads the resource for the chosen language and builds
 * a name-to-text dictionary from the string elements under the resources root. It then swaps that
 * dictionary in, records the language, and refills every static field through str. Because the
 * fields are copied at init time, reading them before a successful init gives null, and after a
 * language switch they show the new text only once init has run again. str does not throw for a
 * missing or empty entry; it returns a marker text naming the key and the language instead.
 * PrintAllStringNames writes out the field declarations and the initializer body as source text
 * built from the loaded keys.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Linq;
using UnityEngine.UI;

public class L {
	/// <summary>
	/// Key-to-text table for the loaded language. It is null until the first successful init, and
	/// later loads replace it whole rather than editing it.
	/// </summary>
	public static Dictionary<string, string> strings;
	/// <summary>
	/// Set by the first successful load and never reset. str checks it before touching strings.
	/// </summary>
	private static bool initialized = false;
	/// <summary>
	/// Enum name of the loaded language, such as EN, which str puts into its marker texts.
	/// </summary>
	private static string lang_initialized;
	
	/// <summary>
	/// Each field from here on holds the text for the key spelled exactly like the field.
	/// initStaticStrings copies the text in, and the field stays null until the first successful
	/// init.
	/// </summary>
	public static string rotationSpeed;
	public static string on;
	public static string off;
	public static string editDynObjs;
	public static string editKinObjs;
	
	public static string deleteLast;

	public static string deleteAll;
	public static string gravityForce;
	public static string defaultStr;
	public static string calibrate;
	public static string accelerometer;
	public static string manual;
	public static string setStr;
	public static string import;
	public static string export;
	
	public static string dynamic;
	public static string kinematic;
	public static string sensor;
	
	public static string objectStr;
	public static string density;
	public static string springAbility;
	public static string low;
	public static string high;
	public static string description;
	
	public static string box;
	public static string bronzeBall;
	public static string tennisBall;
	public static string airBall;
	public static string magnet;
	public static string generator;
	public static string bounceBall;
	public static string energeticDoor;
	public static string energeticDoorButton;
	public static string plate;
	public static string wood;
	public static string stone;
	public static string ice;
	public static string platform;
	public static string teleport;
	
	public static string cross;
	public static string speedLine;
	public static string start;
	public static string finish;
	public static string fireBall;
	public static string maze;
	
	public static string bronzeBallDescr;
	public static string airBallDescr;
	public static string magnetDescr;
	public static string generatorDescr;
	public static string bounceBallDescr;
	public static string energeticDoorDescr;
	public static string energeticDoorButtonDescr;
	public static string plateDescr;
	public static string woodPlatformDescr;
	public static string stonePlatformDescr;
	public static string icePlatformDescr;
	public static string teleportDescr;
	
	public static string crossDescr;
	public static string speedLineGreenDescr;
	public static string speedLineOrangeDescr;
	public static string startDescr;
	public static string finishDescr;
	public static string fireballDescr;
	public static string mazeDescr;
	
	public static string creatorMode;
	public static string labyrinthMode;
	public static string edit;
	public static string playAsLabyrinth;
	public static string clear;
	public static string gravitySettings;
	public static string deleteObjects;
	public static string settingsStr;
	public static string bestTime;
	public static string levelsCompleted;
	public static string levelStr;
	public static string levelPack;
	public static string createdBy;
	public static string easy;
	public static string normal;
	public static string hard;
	public static string failedLoadSettings;
	public static string tryAgain;
	public static string createNewSettingsStr;
	
	public static string premiumPack;
	public static string levContElemAvailPremuimPack;
	public static string elemAvailPremiumPack;
	public static string slotAvailPremiumPack;
	public static string levPackAvailPremiumPack;
	public static string premiumPackFeatures;
	public static string unlocksLevelPacks;
	public static string unlocksElements;
	public static string unlocksLevelSlots;
	public static string disablesAds;
	public static string notInterested;
	public static string buy;
	public static string succesfullyPurchased;
	public static string cancelled;
	public static string language;
	public static string restorePurchases;
	public static string restored;
	public static string autosnapAngle;
	public static string gameOver;
	public static string touchScreenRestart;
	public static string isNotPlayableAsLabyrinth;
	public static string failLoadingLabyrinthLevel;
	
	public static string deleteByTouchingOrDragging;
	public static string levelSuccesfullySaved;
	public static string errorWhileSavingFile;
	public static string CongratulationsLevelComplete;
	public static string touchScreenLoadNextLevel;
	public static string chooseFileToImport;
	public static string chooseFolderForExport;
	public static string youCantEnterDot;
	public static string errorWhileImportingFile;
	public static string levelExportedToFile;
	public static string couldntExportLevel;
	public static string fileNameCantContainDot;
	public static string accelerometerCalibration;
	public static string cancel;
	public static string levelWillBeDeleted;
	public static string areYouSure;
	public static string yes;
	public static string errorLoadingLevelCreatedInNewerVersion;
	public static string errorLoadSettings;
	public static string brush;
	public static string brushDesc;
	public static string color;
	
	public static string tutorialTextFinish;
	public static string tutorialTextFireBall;
	public static string tutorialTextIcePlatform;
	public static string tutorialTextEnergeticDoor;
	public static string tutorialTextTeleport;
	public static string tutorialTextAirBall;
	public static string tutorialTextMagnet;
	public static string tutorialTextGenerator;
	
	public static string timerInLabyrinthMode;
	public static string tutorial;
	public static string warmup;
	public static string legacy;
	public static string adept;
	public static string mindBreaker;
	public static string created;

	public static string levelDesign;

	public static string moreOurGames;
	
	/// <summary>
	/// Copies each keyed text into its field by calling str with the field's own name. It must run
	/// after strings, initialized and lang_initialized are set; run before the first successful
	/// init, it fills every field with LOCALIZATION_NOT_LOADED. A key missing from the file does
	/// not stop the run: that field gets a marker such as STR_buy_EN_NF when EN is loaded.
	/// </summary>
	public static void initStaticStrings() {
		rotationSpeed = str("rotationSpeed");
		on = str("on");
		off = str("off");
		editDynObjs = str("editDynObjs");
		editKinObjs = str("editKinObjs");
		deleteLast = str("deleteLast");
		deleteAll = str("deleteAll");
		gravityForce = str("gravityForce");
		defaultStr = str("defaultStr");
		calibrate = str("calibrate");
		accelerometer = str("accelerometer");
		manual = str("manual");
		setStr = str("setStr");
		import = str("import");
		export = str("export");
		dynamic = str("dynamic");
		kinematic = str("kinematic");
		sensor = str("sensor");
		objectStr = str("objectStr");
		density = str("density");
		springAbility = str("springAbility");
		low = str("low");
		high = str("high");
		description = str("description");
		box = str("box");
		bronzeBall = str("bronzeBall");
		tennisBall = str("tennisBall");
		airBall = str("airBall");
		magnet = str("magnet");
		generator = str("generator");
		bounceBall = str("bounceBall");
		energeticDoor = str("energeticDoor");
		energeticDoorButton = str("energeticDoorButton");
		plate = str("plate");
		wood = str("wood");
		stone = str("stone");
		ice = str("ice");
		platform = str("platform");
		teleport = str("teleport");
		cross = str("cross");
		speedLine = str("speedLine");
		start = str("start");
		finish = str("finish");
		fireBall = str("fireBall");
		maze = str("maze");
		bronzeBallDescr = str("bronzeBallDescr");
		airBallDescr = str("airBallDescr");
		magnetDescr = str("magnetDescr");
		generatorDescr = str("generatorDescr");
		bounceBallDescr = str("bounceBallDescr");
		energeticDoorDescr = str("energeticDoorDescr");
		energeticDoorButtonDescr = str("energeticDoorButtonDescr");
		plateDescr = str("plateDescr");
		woodPlatformDescr = str("woodPlatformDescr");
		stonePlatformDescr = str("stonePlatformDescr");
		icePlatformDescr = str("icePlatformDescr");
		teleportDescr = str("teleportDescr");
		crossDescr = str("crossDescr");
		speedLineGreenDescr = str("speedLineGreenDescr");
		speedLineOrangeDescr = str("speedLineOrangeDescr");
		startDescr = str("startDescr");
		finishDescr = str("finishDescr");
		fireballDescr = str("fireballDescr");
		mazeDescr = str("mazeDescr");
		creatorMode = str("creatorMode");
		labyrinthMode = str("labyrinthMode");
		edit = str("edit");
		playAsLabyrinth = str("playAsLabyrinth");
		clear = str("clear");
		gravitySettings = str("gravitySettings");
		deleteObjects = str("deleteObjects");
		settingsStr = str("settingsStr");
		bestTime = str("bestTime");
		levelsCompleted = str("levelsCompleted");
		levelStr = str("levelStr");
		levelPack = str("levelPack");
		createdBy = str("createdBy");
		easy = str("easy");
		normal = str("normal");
		hard = str("hard");
		failedLoadSettings = str("failedLoadSettings");
		tryAgain = str("tryAgain");
		createNewSettingsStr = str("createNewSettingsStr");
		premiumPack = str("premiumPack");
		levContElemAvailPremuimPack = str("levContElemAvailPremuimPack");
		elemAvailPremiumPack = str("elemAvailPremiumPack");
		slotAvailPremiumPack = str("slotAvailPremiumPack");
		levPackAvailPremiumPack = str("levPackAvailPremiumPack");
		premiumPackFeatures = str("premiumPackFeatures");
		unlocksLevelPacks = str("unlocksLevelPacks");
		unlocksElements = str("unlocksElements");
		unlocksLevelSlots = str("unlocksLevelSlots");
		disablesAds = str("disablesAds");
		notInterested = str("notInterested");
		buy = str("buy");
		succesfullyPurchased = str("succesfullyPurchased");
		cancelled = str("cancelled");
		language = str("language");
		restorePurchases = str("restorePurchases");
		restored = str("restored");
		autosnapAngle = str("autosnapAngle");
		gameOver = str("gameOver");
		touchScreenRestart = str("touchScreenRestart");
		isNotPlayableAsLabyrinth = str("isNotPlayableAsLabyrinth");
		failLoadingLabyrinthLevel = str("failLoadingLabyrinthLevel");
		deleteByTouchingOrDragging = str("deleteByTouchingOrDragging");
		levelSuccesfullySaved = str("levelSuccesfullySaved");
		errorWhileSavingFile = str("errorWhileSavingFile");
		CongratulationsLevelComplete = str("CongratulationsLevelComplete");
		touchScreenLoadNextLevel = str("touchScreenLoadNextLevel");
		chooseFileToImport = str("chooseFileToImport");
		chooseFolderForExport = str("chooseFolderForExport");
		youCantEnterDot = str("youCantEnterDot");
		errorWhileImportingFile = str("errorWhileImportingFile");
		levelExportedToFile = str("levelExportedToFile");
		couldntExportLevel = str("couldntExportLevel");
		fileNameCantContainDot = str("fileNameCantContainDot");
		accelerometerCalibration = str("accelerometerCalibration");
		cancel = str("cancel");
		levelWillBeDeleted = str("levelWillBeDeleted");
		areYouSure = str("areYouSure");
		yes = str("yes");
		errorLoadingLevelCreatedInNewerVersion = str("errorLoadingLevelCreatedInNewerVersion");
		errorLoadSettings = str("errorLoadSettings");
		brush = str("brush");
		brushDesc = str("brushDesc");
		color = str("color");
    	tutorialTextFinish = str("tutorialTextFinish");
    	tutorialTextFireBall = str("tutorialTextFireBall");
    	tutorialTextIcePlatform = str("tutorialTextIcePlatform");
    	tutorialTextEnergeticDoor = str("tutorialTextEnergeticDoor");
    	tutorialTextTeleport = str("tutorialTextTeleport");
    	tutorialTextAirBall = str("tutorialTextAirBall");
    	tutorialTextMagnet = str("tutorialTextMagnet");
    	tutorialTextGenerator = str("tutorialTextGenerator");
    	timerInLabyrinthMode = str("timerInLabyrinthMode");
    	tutorial = str("tutorial");
    	warmup = str("warmup");
    	legacy = str("legacy");
    	adept = str("adept");
    	mindBreaker = str("mindBreaker");
		created = str("created");
		levelDesign = str("levelDesign");
		moreOurGames = str("moreOurGames");
	}
	
	/// <summary>
	/// Returns true only when lang has a resource and every string element parses. Only EN and RU
	/// map to a resource, so any other value reaches the else branch and returns false. In that
	/// case the current table and fields are left as they were.
	/// </summary>
	public static bool init(Language lang) {
		XDocument doc = null;
		
		if (lang == Language.EN) {
			doc = XMLParser.ReadXML("LANG_EN", true, false);
		} else if (lang == Language.RU) {
			doc = XMLParser.ReadXML("LANG_RU", true, false);
		}
		
		if (doc != null) {
		// Filled apart and swapped in only once parsed, so a throw keeps the old language's entries.
		Dictionary<string, string> newStrings = new Dictionary<string, string>();
		try {
			// Descendants collects string elements at any depth under the resources root. If the
			// document has no such root, Element returns null and this line throws a
			// NullReferenceException, which the catch turns into false.
			IEnumerable<XElement> levelsList = doc.Element("resources").Descendants("string");
			foreach (var elem in levelsList) {
				// Add throws ArgumentException on a repeated name, and an element without a name
				// attribute throws NullReferenceException. Either one aborts the whole load.
				// elem.Value is the element's full text content.
				newStrings.Add(elem.Attribute("name").Value, elem.Value);
			}
			// These assignments run only after the loop has finished. initStaticStrings comes last
			// because it reads all three values through str.
			strings = newStrings;
			initialized = true;
			lang_initialized = lang.ToString();
			initStaticStrings();
			return true;
		} catch (Exception e) {
			Debug.Log("Error in L.init, exception = " + e.ToString());
			return false;
		}
		} else {
			// Reached when lang has no resource or ReadXML gave null. Whatever table was loaded
			// before stays in use.
			Debug.Log("Couldnt L.init");
			return false;
		}
	}
	
	/// <summary>
	/// Looks up a key in the current table and returns a visible marker instead of throwing when no
	/// text is available. Example with EN loaded: str("buy") returns the stored text. If the file
	/// has buy as an empty element, the result is STR_buy_EN_EMPTY. If the file has no buy entry,
	/// the result is STR_buy_EN_NF.
	/// </summary>
	public static string str(string name) {
		// Checked first because strings is still null before the first successful init.
		if (initialized) {
			// An empty name gets its own marker. A null name passes this test and reaches the
			// indexer, which throws ArgumentNullException; the catch below does not handle that,
			// so this method throws.
			if (name != string.Empty) {
				try {
					string s = strings[name];
					if (s != string.Empty) {
						return s;
					} else {
						return "STR_" + name + "_" + lang_initialized + "_EMPTY";
					}
				} catch (KeyNotFoundException) {
					return "STR_" + name + "_" + lang_initialized + "_NF";
				}
			} else {
				return "NAME_OF_STRING_IS_EMPTY";
			}
		} else {
			return "LOCALIZATION_NOT_LOADED";
		}
	}
	
	/// <summary>
	/// Appends to the field's existing text without clearing it. It writes one declaration per
	/// loaded key, then an initStaticStrings body that assigns each key through str, both in
	/// dictionary enumeration order. Example: the key on produces "public static string on;" and
	/// "on = str("on");". It reads strings directly, so it needs a prior successful init.
	/// </summary>
	public static void PrintAllStringNames(InputField inputField) {
		foreach (KeyValuePair<string, string> element in strings) {
			inputField.text += "public static string " + element.Key + ";\n";
		}
		inputField.text += "public static void initStaticStrings() {\n";
		foreach (KeyValuePair<string, string> element in strings) {
			inputField.text += element.Key + " = " + "str(\"" + element.Key + "\");\n";
		}
		inputField.text += "}\n";
	}
}
