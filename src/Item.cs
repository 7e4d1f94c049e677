/*
 * Reacts to the mouse released over a board tile. If ManagerControl's checkValue accepts the cell,
 * the tile is recorded in ls_items, a highlight copy is placed at its position, and the cell goes
 * to ClickItem.
 */
using UnityEngine;

public class Item : MonoBehaviour {
	public int Row;
	public int Col;

	void OnMouseUp () {
		ManagerControl manager = GameObject.Find ("ManagerControl").GetComponent<ManagerControl> ();
		if (!manager.checkValue (Row, Col)) {
			return;
		}
		manager.ls_items [new Vector2 (Row, Col)] = gameObject;
		Instantiate (manager.bgClick2, transform.position, Quaternion.identity);
		manager.ClickItem (Row, Col);
	}
}
