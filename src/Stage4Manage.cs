/*
 * Keeps a scene index: it loads the saved value from PlayerPrefs, or else saves 0.
 * changeSenceIndex updates only the field.
 */
using UnityEngine;


public class Stage4Manage : MonoBehaviour
{
	int senceIndex;



	public Stage4Manage()	{}


	void Start()
	{
		if( !PlayerPrefs.HasKey( "senceIndex" ) )
			PlayerPrefs.SetInt( "senceIndex", senceIndex );

		else
			senceIndex = PlayerPrefs.GetInt( "senceIndex" );

	}




	public int getSenceIndex()
	{
		return senceIndex;
	}


	public void changeSenceIndex( int number )
	{
		senceIndex = number;
	}

}
