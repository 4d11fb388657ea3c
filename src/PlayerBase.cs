/*
 * Acts as the base's goal trigger. Each enemy that reaches it is told to explode, takes one point
 * off the LevelMaster's health and refreshes the GUI. When health reaches exactly zero, the level
 * ends with FinishLevel(0). Start needs an object tagged "LevelMaster" in the scene.
 */
using System;
using UnityEngine;
[Serializable]
public class PlayerBase : MonoBehaviour
{

	public LevelMaster levelMaster;

	public virtual void Start()
	{
		levelMaster = ( LevelMaster )GameObject.FindWithTag( "LevelMaster" ).GetComponent( typeof( LevelMaster ) );
	}

	public virtual void OnTriggerEnter( Collider other )
	{
		if( other.gameObject.CompareTag( "Enemy" ) )
		{
			other.gameObject.SendMessage( "Explode", SendMessageOptions.DontRequireReceiver );
			levelMaster.healthCount -= 1;
			levelMaster.UpdateGUI();
			// Equality means the level ends on the step from 1 to 0.
			if( levelMaster.healthCount == 0 )
			{
				levelMaster.gameNotFinished = false;
				levelMaster.FinishLevel( 0 );
			}
		}
	}

	public virtual void Main() {}
}
