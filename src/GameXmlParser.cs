/*
 * Localises the interface under game_root_object. Every Text and TextMesh, inactive ones included,
 * whose current text equals a string id from the global manager gets that id's translation. For
 * Russian, the chewy font is swapped for fira_sans. Start runs the first pass, UpdateText repeats
 * it, and GetRowText looks up single strings.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameXmlParser : MonoBehaviour {
	private GlobalManager globalManager;

	private GameObject gameRootObject;

	private Text[] texts;
	private TextMesh[] texts_mesh;

	private Font fontFiraSans;
	private bool isLocaleRu = false;


	void Start () {
		globalManager = GameObject.Find ("global_manager").GetComponent<GlobalManager> ();
		InitXmlParser ();
	}


	void Update () { }
	
	
	/// <summary>
	/// The language is read only here, and UpdateText reuses the locale flag and font set by this
	/// method, so it depends on Start having run.
	/// </summary>
	private void InitXmlParser() {
		string lang = globalManager.GetLang ();
		fontFiraSans = null;
	 	isLocaleRu = false;
		if (lang == "ru") {
			isLocaleRu = true;
			fontFiraSans = (Font)Resources.Load ("main_prefabs/fonts/fira_sans");
		}

		//обнавляем текст на основные элементы интрефейса
			gameRootObject = GameObject.Find ("game_root_object");

		Strings[] str_struct = globalManager.GetStructStr ();

		texts = gameRootObject.GetComponentsInChildren<Text> (true);
		texts_mesh = gameRootObject.GetComponentsInChildren<TextMesh> (true);
			
		for (int i = 0; i < str_struct.Length; i++) {
			System.Xml.XmlElement id = str_struct [i].GetId ();
			System.Xml.XmlElement text = str_struct [i].GetText ();
			
			for (int j = 0; j < texts.Length; j++) {
				// Matching uses the element's current text, so once an element is translated it no
				// longer matches its id and later passes leave it alone.
				if (id.InnerText == texts [j].text) {
					texts [j].text = text.InnerText;

					if (isLocaleRu) {
						if (texts [j].font.name == "chewy") {
							texts [j].font = fontFiraSans;
						}
					}
				}
			}

			for (int h = 0; h < texts_mesh.Length; h++) {
				if (id.InnerText == texts_mesh [h].text) {
			  		// Text meshes turn a written "\n" sequence into a real line break, here and in
			  		// UpdateText below.
			  		texts_mesh [h].text = text.InnerText.Replace("\\n", "\n");

					if (isLocaleRu) {
						if (texts_mesh [h].font.name == "chewy") {
							texts_mesh [h].font = fontFiraSans;
						}
					}
				}
			}
			
		}
	}


	/// <summary>
	/// Components are collected again, so elements created since Start are translated too.
	/// </summary>
	public void UpdateText() {
		texts = gameRootObject.GetComponentsInChildren<Text> (true);
		texts_mesh = gameRootObject.GetComponentsInChildren<TextMesh> (true);

		Strings[] str_struct = globalManager.GetStructStr ();

		for (int i = 0; i < str_struct.Length; i++) {
			System.Xml.XmlElement id = str_struct [i].GetId ();
			System.Xml.XmlElement text = str_struct [i].GetText ();

			for (int j = 0; j < texts.Length; j++) {
				if (id.InnerText == texts [j].text) {
					texts [j].text = text.InnerText;

					if (isLocaleRu) {
						if (texts [j].font.name == "chewy") {
							texts [j].font = fontFiraSans;
						}
					}
				}
			}

			for (int j = 0; j < texts_mesh.Length; j++) {
				if (id.InnerText == texts_mesh [j].text) {
					texts_mesh [j].text = text.InnerText.Replace("\\n", "\n");

					if (isLocaleRu) {
						if (texts_mesh [j].font.name == "chewy") {
							texts_mesh [j].font = fontFiraSans;
						}
					}
				}
			}
		}
	}


	/// <summary>
	/// Returns the translation of the first entry whose id equals id_text, or an empty string when
	/// no entry matches.
	/// </summary>
	public string GetRowText(string id_text) {
		Strings[] str_struct = globalManager.GetStructStr ();

		for (int i = 0; i < str_struct.Length; i++) {
			System.Xml.XmlElement id = str_struct [i].GetId ();
			System.Xml.XmlElement text = str_struct [i].GetText ();
			
			if (id.InnerText == id_text) {
				return text.InnerText;
			}
		}

		return string.Empty;
	}

}
