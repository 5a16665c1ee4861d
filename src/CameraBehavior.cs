/*
 * Shakes the camera and slides it between views at the end of a level. StartShake adds to a shake
 * amount that each physics step turns into a random offset around the stored origin, shrinking it
 * until it is tiny; with no shake the camera eases back toward the origin. MoveToScore and
 * MoveToBlank shift that origin by 25 units so the same easing slides the view, then after half a
 * second ask the Control object to advance, restart or return to the menu.
 */
using UnityEngine;

public class CameraBehavior : MonoBehaviour 
{
    public bool gameWon = false;
    public bool backToMain = false;
    private float originX;
    private float originY;
    private float shakeAmount;
    private bool moving;

	void Start () 
    {
        originX = transform.position.x;
        originY = transform.position.y;
	}
	
	void FixedUpdate()
    {
        ContinueShake();

        // Each step closes 3 × deltaTime of the remaining gap, so the camera glides rather than
        // jumps; this easing is also what carries it to an origin moved by MoveToScore or
        // MoveToBlank.
        if((shakeAmount == 0) && (transform.position.x != originX || transform.position.y != originY))
        {
            transform.position = new Vector3(transform.position.x + ((originX - transform.position.x) * Time.deltaTime * 3),
                transform.position.y + ((originY - transform.position.y) * Time.deltaTime * 3), transform.position.z);
        }
	}

    public void StartShake(float amount)
    {
        shakeAmount += (amount);
    }

    private void ContinueShake()
    {
        if(shakeAmount != 0)
        {
            Vector3 pos = transform.position;
            // The offset is uniform within ±shakeAmount of the origin, so 0.3 puts x anywhere in
            // [originX − 0.3, originX + 0.3).
            pos.x = originX - shakeAmount + 2 * (Random.value * shakeAmount);
            pos.y = originY - shakeAmount + 2 * (Random.value * shakeAmount);
            transform.position = pos;

            // Starting from 0.3, the amount falls below 0.002 after 48 multiplications, and the
            // next step snaps the camera back and clears the shake.
            if(shakeAmount > 0.002f) shakeAmount *= .9f;
            else
            {
                transform.position = new Vector3(originX, originY, transform.position.z);
                shakeAmount = 0;
            }
        }
    }

    private void MoveToScore()
    {
        transform.position = new Vector3(originX, originY, transform.position.z);
        shakeAmount = 0;

        GameObject[] rooms = GameObject.FindGameObjectsWithTag("Background");

        foreach(GameObject background in rooms) 
        {
            // Parented backgrounds follow the camera while it eases toward the origin moved 25
            // units to the right.
            background.transform.parent = transform;
        }

        originX += 25;
        Invoke("MoveToBlank", .5f);
    }
    
    public void MoveToBlank()
    {
        transform.position = new Vector3(originX, originY, transform.position.z);
        shakeAmount = 0;

        GameObject[] rooms = GameObject.FindGameObjectsWithTag("Background");

        foreach(GameObject background in rooms) 
        {
            background.transform.parent = null;
        }

        originY -= 25;

        // GameBeaten is 1 only just after the final level is finished, and it is changed to 2 here
        // so this menu return happens once.
        if(PlayerPrefs.GetInt("GameBeaten") != 1)
        {
            if(!backToMain)
            {
                if(gameWon) Invoke("NextLevel", .5f);
                else Invoke("RestartLevel", .5f);
            }
            else Invoke("BackToMenu", .5f);
        }
        else
        {
            PlayerPrefs.SetInt("GameBeaten", 2);
            Invoke("BackToMenu", .5f);
        }
    }

    private void NextLevel()
    {
        GameObject main = GameObject.FindGameObjectWithTag("Control");
        main.GetComponent<Control>().NextLevel();
    }

    private void RestartLevel()
    {
        GameObject main = GameObject.FindGameObjectWithTag("Control");
        main.GetComponent<Control>().RestartLevel();
    }
    private void BackToMenu()
    {
        GameObject main = GameObject.FindGameObjectWithTag("Control");
        main.GetComponent<Control>().BackToMenu();
    }
}
