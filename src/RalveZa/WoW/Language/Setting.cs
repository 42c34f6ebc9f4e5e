/*
 * Picks the app's country string and content category and stores them in PlayerPrefs.
 * SetCountry.FromIP is a coroutine that downloads a country name for the device's IP and matches
 * it by substring, also writing maindata.Category. FromSystemLanguage sets only the country, from
 * the OS language. Both report back through callbacks, so the caller decides what runs next.
 * SetBenua maps the saved location to a continent key, and SetLanguage and SetLocation have no
 * members.
 */
using RalveZa.WoW.CampaignManager;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RalveZa.WoW.Language
{
    public class SetLanguage
    {
    }

    public class SetCountry
    {
        public string link = "http://developer.studio.example/api/1.0/misc/getipcountry";
        
        /// <summary>
        /// Must be run with StartCoroutine because it yields on the request. Exactly one of done or
        /// failed is invoked once the request ends, and the response is disposed after that
        /// callback returns.
        /// </summary>
        public IEnumerator FromIP(System.Action done, System.Action failed)
            {
                WWW www = new WWW(link);
                yield return www;

                // A null error means the request succeeded. The raw body is saved as location
                // before any matching, and SetBenua later reads that key.
                if(www.error == null)
                {
                    PlayerPrefs.SetString("location", www.text);

                    // Tests run in order and are case-sensitive. For a body containing
                    // netherlands, the first two tests fail and the third sets country to dutch
                    // and category to jw. Each branch writes the category both to
                    // maindata.Category and to the currentCategory key.
                    if (www.text.Contains("russia"))
                    {
                        PlayerPrefs.SetString("country","russia");

                        maindata.Category = "dino";
                        PlayerPrefs.SetString("currentCategory", "dino");
                    }
                    else if (www.text.Contains("united kingdom"))
                    {
                        PlayerPrefs.SetString("country", "english_uk");
                        maindata.Category = "dino";
                        PlayerPrefs.SetString("currentCategory", "dino");
                    }
                    else if (www.text.Contains("netherlands"))
                    {
                        PlayerPrefs.SetString("country", "dutch");
                        maindata.Category = "jw";
                        PlayerPrefs.SetString("currentCategory", "jw");
                    }
                    else if (www.text.Contains("belgium") || www.text.Contains("luxembourg"))
                    {
                        PlayerPrefs.SetString("country", "dutch");
                        maindata.Category = "jw";
                        PlayerPrefs.SetString("currentCategory", "jw");
                    }
                    else if (www.text.Contains("spain"))
                    {
                        PlayerPrefs.SetString("country", "spanish");
                        maindata.Category = "jw";
                        PlayerPrefs.SetString("currentCategory", "jw");
                    }
                    else if (www.text.Contains("romania"))
                    {
                        PlayerPrefs.SetString("country", "romania");
                        maindata.Category = "jw";
                        PlayerPrefs.SetString("currentCategory", "jw");
                    }
                    else
                    {
                        // Any body that matches none of the names, an empty one included, falls
                        // back to english_uk with the dino category.
                        PlayerPrefs.SetString("country", "english_uk");
                        maindata.Category = "dino";
                        PlayerPrefs.SetString("currentCategory", "dino");
                    }

                    done();
                }
                else
                {
                    // On failure no key is written, so the country and category saved earlier stay
                    // in place.
                    failed();
                }
                www.Dispose();
            }
          
        /// <summary>
        /// Not a coroutine: it sets only country, never the category, and calls done straight away.
        /// Any language other than the four listed maps to english_uk, the same as English.
        /// </summary>
        public void FromSystemLanguage(System.Action done)
            {
                Debug.Log("trying get system language");
                var language = Application.systemLanguage;
                Debug.Log("system language = "+language);

                switch (language)
                {
                    case SystemLanguage.English:
                        PlayerPrefs.SetString("country", "english_uk");
                        break;

                    case SystemLanguage.Dutch:
                        PlayerPrefs.SetString("country", "dutch");
                        break;

                    case SystemLanguage.Spanish:
                        PlayerPrefs.SetString("country", "spanish");
                        break;

                    case SystemLanguage.Indonesian:
                        PlayerPrefs.SetString("country", "bahasa");
                        break;

                    default:
                        PlayerPrefs.SetString("country", "english_uk");
                        break;
                }

                done();
            }
    }
    
    public class SetBenua
    {
        public void SetNamaBenua()
        {
            // Both branches write the same value, so every location, including a missing key that
            // reads as empty, gives benua eropa.
            switch (PlayerPrefs.GetString("location"))
            {
                case "united kingdom":
                case "netherlands":
                case "belgium":
                case "spain":
                    PlayerPrefs.SetString("benua", "eropa");
                    break;
                
                default:
                    PlayerPrefs.SetString("benua", "eropa");
                    break;
            }
        }
    }
    
    public class SetLocation
    {
        
    }

}
