using UnityEngine;

public class RingImage : MonoBehaviour {

    public Sprite greenRing;
    public Sprite redRing;
	// Use this for initialization
	void Start () {
        // The ring sprite is chosen once at start, green in battle mode and red in single play.
        GetComponent<SpriteRenderer>().sprite = GlobalVariable.isBattle ? greenRing : redRing;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
