/*
 * A ScriptableObject asset, made from the Create menu, that pairs a campaign category and UI skin
 * with a logo sprite and three feature flags.
 */
using RalveZa.WoW.CampaignManager;
using UnityEngine;


[CreateAssetMenu(menuName = "New Campaign")]
public class CampaignData : ScriptableObject
{
    [Space(10)]
    public CampaignManager.campaignCategories campaignName;
    public CampaignManager.campaignUISkin campaignSkin;

    [Space(20)]
    public Sprite campaignLogo;
    
    [Space(20)]
    [Header("Campaign Features")]
    public bool modeARVR;
    public bool modeLock;
    public bool modeHolo;

}
