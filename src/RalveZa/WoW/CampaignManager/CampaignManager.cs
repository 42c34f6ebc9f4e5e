/*
 * Holds the campaignCategories and campaignUISkin enums that CampaignData assets pick from;
 * GetCampaignData is private and empty.
 */
using UnityEngine;

namespace RalveZa.WoW.CampaignManager
{
    public class CampaignManager : MonoBehaviour
    {
        public enum campaignCategories
        {
            FR,
            NL,
            ES,
            care,
            mellero
        }

        public enum campaignUISkin
        {
            TCC,
            JW,
            Space,
            Animal
        }

        private void GetCampaignData()
        {

        }
    }
}
