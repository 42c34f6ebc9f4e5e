/*
 * Applies a skin asset, made of a background color, a font and a list of sprites, to the
 * instruction UI's images and skip button text. Awake applies the second asset in the list, and
 * SwitchSkin can be called later with any asset.
 */
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(menuName = "SkinInstructionUIData")]
public class Skin_InstructionUIData : ScriptableObject
{
    public Color bGColor;
    public Font fontSkin;

    public Sprite[] sprtIns;
}

public class Skin_InstructionUIManager : MonoBehaviour
{
    private Skin_InstructionUIData _curSkinData;
	[SerializeField]
	private Skin_InstructionUIData[] _skinDatas;

    // untuk rubah BG Object
	[SerializeField]
	private Image[] _bgImageCol;

    // untuk rubah sprite ke-6 object ini
	[SerializeField]
	private Image[] _imgIns;

    // untuk rubah font text tombol skip
	[SerializeField]
	private Text _tSkip;


	private void Awake()
    {
        // Needs at least two entries in _skinDatas.
        SwitchSkin(_skinDatas[1]);
    }

    public void SwitchSkin(Skin_InstructionUIData skin)
    {
        _curSkinData = skin;

        //ganti BG objek
        if (_bgImageCol != null)
        {
            for (int i = 0; i < _bgImageCol.Length; i++)
            {
                _bgImageCol[i].color = _curSkinData.bGColor;
            }
        }

        if (_imgIns != null)
        {
            for (int i = 0; i < _imgIns.Length; i++)
            {
                // sprtIns must hold at least as many sprites as _imgIns has images, because they
                // are matched by index.
                _imgIns[i].sprite = _curSkinData.sprtIns[i];
            }
        }
        //ganti font tombol skip
        _tSkip.font = _curSkinData.fontSkin;
    }
}
