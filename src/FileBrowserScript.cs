using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The editor's file browser. It lists the folders and files of the current folder, moves by its
/// path buttons and by double clicks, and imports the chosen file or exports the level to the
/// current folder.
/// </summary>
public class FileBrowserScript : MonoBehaviour {
	public enum DialogType {
		Import,
		Export
	}

	public Text titleText;
	public GameObject gridWithItems;
	public GameObject gridWithNavigationButtons;
	public GameObject prefabDirectoryListItem;
	public GameObject prefabNavigationButton;
	public InputField fileNameInputField;
	public Button okButton;
	public Button cancelButton;

	private DialogType dialogType;
	private string currentPath;
	private List<string> paths = new List<string>();
	private List<GameObject> items = new List<GameObject>();
	private int chosenIndex = -1;

	public void Open(DialogType type, bool logGA) {
		dialogType = type;
		if (logGA)
			GameController.instance.gaLogScreen(GameController.gaScreenCreatorGameFileBrowser);

		if (dialogType == DialogType.Import) {
			titleText.text = L.chooseFileToImport;
		} else {
			titleText.text = L.chooseFolderForExport;
		}
		fileNameInputField.gameObject.SetActive(dialogType == DialogType.Export);

		ShowFolder(Application.persistentDataPath);
	}

	/// <summary>
	/// Lists the folders, then the files, of path, and builds one navigation button per part of it.
	/// </summary>
	private void ShowFolder(string path) {
		currentPath = Path.GetFullPath(path);
		if (!currentPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
			currentPath += Path.DirectorySeparatorChar;
		chosenIndex = -1;

		foreach (GameObject item in items) {
			Destroy(item);
		}
		items.Clear();
		paths.Clear();
		paths.AddRange(Directory.GetDirectories(currentPath).OrderBy(p => p));
		paths.AddRange(Directory.GetFiles(currentPath).OrderBy(p => p));

		for (int i = 0; i < paths.Count; i++) {
			GameObject item = Instantiate(prefabDirectoryListItem);
			item.transform.SetParent(gridWithItems.transform, false);
			item.GetComponentInChildren<Text>().text = Path.GetFileName(paths[i]) + (Directory.Exists(paths[i]) ? Path.DirectorySeparatorChar.ToString() : string.Empty);
			fbDirectoryListItemScript itemScript = item.GetComponent<fbDirectoryListItemScript>();
			itemScript.index = i;
			itemScript.m_callbackSingleClick = ItemClicked;
			itemScript.m_callbackDoubleClick = ItemDoubleClicked;
			items.Add(item);
		}

		string partPath = string.Empty;
		foreach (string part in currentPath.Split(Path.DirectorySeparatorChar)) {
			if (part == string.Empty && partPath != string.Empty)
				continue;
			partPath += part + Path.DirectorySeparatorChar;
			GameObject button = Instantiate(prefabNavigationButton);
			button.transform.SetParent(gridWithNavigationButtons.transform, false);
			fbNavigationButton navigationButton = button.GetComponent<fbNavigationButton>();
			navigationButton.path = partPath;
			navigationButton.text.text = part + Path.DirectorySeparatorChar;
			navigationButton.m_callback = ShowFolder;
			items.Add(button);
		}
	}

	private void ItemClicked(int index) {
		chosenIndex = index;
	}

	private void ItemDoubleClicked(int index) {
		chosenIndex = index;
		if (Directory.Exists(paths[index])) {
			ShowFolder(paths[index]);
		} else if (dialogType == DialogType.Import) {
			Import(paths[index]);
		}
	}

	/// <summary>
	/// Import takes the chosen file (a chosen folder is opened instead); export writes to the
	/// current folder.
	/// </summary>
	public void OkButtonTouched() {
		if (dialogType == DialogType.Export) {
			Export();
		} else if (chosenIndex != -1) {
			ItemDoubleClicked(chosenIndex);
		}
	}

	private void Import(string path) {
		// A level with premium elements opens the purchase panel instead of loading.
		if (!GameController.instance.LoadLevel(path, false, false, false, false, true) && GameController.instance.inAppPanelScript == null) {
			Toast.Show(L.errorWhileImportingFile);
		}
		Close();
	}

	private void Export() {
		string fileName = fileNameInputField.text;
		if (fileName.Contains(".")) {
			Toast.Show(L.fileNameCantContainDot);
			return;
		}
		string path = currentPath + fileName + ".xml";
		if (GameController.instance.SaveLevel(path, false)) {
			Toast.Show(L.levelExportedToFile + " " + path);
		} else {
			Toast.Show(L.couldntExportLevel);
		}
		Close();
	}

	public void Close() {
		GameController.instance.FileBrowserScript = null;
		Destroy(gameObject);
		GameController.instance.gaLogScreen(GameController.gaScreenCreatorGame);
	}
}
