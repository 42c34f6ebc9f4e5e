/*
 * Sizes a GridLayoutGroup's cells and spacing as fractions of parentObj's width, once at Start and
 * every frame while setup is true.
 */
using UnityEngine;
using UnityEngine.UI;

public class layoutcontrol2 : MonoBehaviour {
	GridLayoutGroup Gl;
	public float  cellsizeX;
	public float  cellsizeY;
	public float  spasingY;
	public float  spasingX;
	public RectTransform parentObj;
	public bool setup;

	// Use this for initialization
	void Start () {
		Gl = GetComponent<GridLayoutGroup>();
		layoutEdit();
	}
	void Update (){
		if (setup) {
			layoutEdit();
		}
	}
	void layoutEdit(){
		// Both axes scale by width: cellsizeX 0.2 and cellsizeY 0.3 on a 500-wide parent give 100
		// by 150 cells.
		Gl.cellSize = new Vector2(cellsizeX* parentObj.rect.width, cellsizeY* parentObj.rect.width);
		Gl.spacing = new Vector2(spasingX* parentObj.rect.width, spasingY* parentObj.rect.width);
	}
}
