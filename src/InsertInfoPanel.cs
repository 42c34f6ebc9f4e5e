using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The info panel on "infoObjectPanel": the three pictures download_asset saved for a product and
/// its info texts in the current language.
/// </summary>
public class InsertInfoPanel : MonoBehaviour
{
    public GameObject panel;
    public Image[] infoImages;
    public Text[] infoTexts;
    public string[] infoKeys;

    public void GetImageInfo(string productName, string category)
    {
        panel.SetActive(true);
        string[] names = GetImageNames(productName, category);
        for (int i = 0; i < infoImages.Length && i < names.Length; i++)
        {
            string path = WOWConfig.GetThumbTexPath() + names[i];
            if (File.Exists(path))
            {
                Texture2D texture = new Texture2D(2, 2);
                texture.LoadImage(File.ReadAllBytes(path));
                infoImages[i].sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                infoImages[i].sprite.name = names[i];
            }
            else
            {
                infoImages[i].sprite = null;
            }
        }
    }

    public void GetLanguageText(string category)
    {
        for (int i = 0; i < infoTexts.Length && i < infoKeys.Length; i++)
        {
            infoTexts[i].text = Language.Instance.GetTranslation(Language.TextType.INFO, infoKeys[i]);
        }
    }

    public void Hide()
    {
        panel.SetActive(false);
    }

    /// <summary>
    /// The same names download_asset saves: jw and dino use location, pose and comparison, the
    /// other categories _1 to _3, with Sun for Solar_System.
    /// </summary>
    private string[] GetImageNames(string productName, string category)
    {
        string[] parts = { "location", "pose", "comparison" };
        string[] names = new string[3];
        for (int i = 0; i < 3; i++)
        {
            switch (category)
            {
                case "jw":
                    names[i] = productName + "-" + parts[i] + "-jw.jpg";
                    break;
                case "space":
                    names[i] = (productName.Equals("Solar_System") ? "Sun" : productName) + "_" + (i + 1) + ".jpg";
                    break;
                case "animal":
                case "food":
                    names[i] = productName + "_" + (i + 1) + ".jpg";
                    break;
                default:
                    names[i] = productName + "-" + parts[i] + ".jpg";
                    break;
            }
        }
        return names;
    }
}
