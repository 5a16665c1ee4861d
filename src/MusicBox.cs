/*
 * Holds a music clip field; all three Unity message methods are empty.
 */
using UnityEngine;

public class MusicBox : MonoBehaviour
{
	public AudioClip music;

	void Awake()
	{
	
	}

	void Start () 
	{
	
	}
	
	void Update ()
	{
	
	}
}
