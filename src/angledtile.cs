/*
 * Reads a tile's orientation, 1 to 4, from the sprite it shows and exposes it through GetAngle;
 * each main sprite and its alt variant give the same number.
 */
using UnityEngine;

public class AngledTile : MonoBehaviour 
{
    public GameObject laserBeamTemplate;
    private GameObject personalLaser;
    private GameObject dummyLaser;
    private GameObject dummyLaser2;
    public Sprite angle1;
    public Sprite angle2;
    public Sprite angle3;
    public Sprite angle4;
    public Sprite altAngle1;
    public Sprite altAngle2;
    public Sprite altAngle3;
    public Sprite altAngle4;
    private int angle;
    private int timer;

    // Use this for initialization
    void Start () 
    {
        gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.8f, .8f);
        // A sprite that matches none of the eight leaves angle at its default of 0.
        if(angle1 == gameObject.GetComponent<SpriteRenderer>().sprite) angle = 1;
        else if(angle2 == gameObject.GetComponent<SpriteRenderer>().sprite) angle = 2;
        else if(angle3 == gameObject.GetComponent<SpriteRenderer>().sprite) angle = 3;
        else if(angle4 == gameObject.GetComponent<SpriteRenderer>().sprite) angle = 4;
        else if(altAngle1 == gameObject.GetComponent<SpriteRenderer>().sprite) angle = 1;
        else if(altAngle2 == gameObject.GetComponent<SpriteRenderer>().sprite) angle = 2;
        else if(altAngle3 == gameObject.GetComponent<SpriteRenderer>().sprite) angle = 3;
        else if(altAngle4 == gameObject.GetComponent<SpriteRenderer>().sprite) angle = 4;
    }	

    /// <summary>
    /// This returns 0 until Start has run and matched a sprite.
    /// </summary>
    public int GetAngle()
    {
		return angle;
    }
}
