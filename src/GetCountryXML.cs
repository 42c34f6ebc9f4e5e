using UnityEngine;
using System.Xml;

/// <summary>
/// Class to get language name into XML file to link the text
/// </summary>
public class GetCountryXML : MonoBehaviour {
    #region properties

    /// <summary>
    /// Getter instance from this class
    /// </summary>
    public static GetCountryXML Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = (GetCountryXML)FindObjectOfType(typeof(GetCountryXML));

                if (m_Instance == null)
                    m_Instance = new GameObject("DownloadManager").AddComponent<GetCountryXML>();

                DontDestroyOnLoad(m_Instance.gameObject);
            }
            return m_Instance;
        }
    }

    /// <summary>
    /// Variable to save instance of class
    /// </summary>
    private static GetCountryXML m_Instance = null;

    #endregion

    /// <summary>
    /// Method to get name language from name country button
    /// </summary>
    /// <param name="nameCountryButton"></param>
    /// <returns></returns>
    public static string GetLanguageName(string nameCountryButton) {
        // The XML is loaded and parsed again on every call. Nothing is cached.
        TextAsset textAsset = Resources.Load(@"data/LanguageSelection") as TextAsset;
        XmlDocument xmlData = new XmlDocument();
        // With no resolver, no external DTD or entity is fetched while parsing.
        xmlData.XmlResolver = null;
        xmlData.LoadXml(textAsset.text);

        // Tags item1 to item9 must all exist. The first whose text contains the button name wins,
        // and that item's first attribute is returned.
        for (int i = 0; i < 9; i++) {
            var nodesLang = xmlData.GetElementsByTagName("item" + (i+1))[0];
            if (nodesLang.InnerText.Contains(nameCountryButton)) {
                return nodesLang.Attributes[0].InnerText;
            }
        }
        // With no match, the input comes back unchanged.
        return nameCountryButton;
    }
}
