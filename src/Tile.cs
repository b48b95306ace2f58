using UnityEngine;

public class Tile : MonoBehaviour {

	//the value of the index, should be power of 2
	public int value;
	//the power of the value
	public int power;

	void Start () {

    }

    void Update () {

    }

    /// <summary>
    /// Sets the value of the tile.
    /// </summary>
	public void setValue(int _value){
		value = _value;
		// Log base 2 of the value, e.g. 8 gives 3. Truncation means a value that is not a power of
		// two rounds down.
		power = (int)(System.Math.Log10(_value) / System.Math.Log10(2));
        //change the texture according to its number
		this.gameObject.GetComponent<Renderer>().material = (Material)Resources.Load("Materials/" + _value, typeof(Material));
    }

}
