using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The player's state kept between levels, and the data of the 8 levels (build index 1 to 8, level
/// = build index - 1): the waves and the hex layouts that GridManager builds.
/// </summary>
[Serializable]
public class StaticVarsScript : MonoBehaviour
{
	public int health;

	public int score;

	public int cash;

	private bool allSet;

	// {column, row} cells of GridManager's 10 x 10 grid. The path runs down columns 4 and 5 from
	// row 0 (spawn side) to row 9 (base side); the turret cells lie beside it, three columns wide
	// so that a 7-hex footprint fits.
	private static readonly int[][] pathLayout = Cells( 4, 5, 0, 9 );

	private static readonly int[][] turretLayout = Cells( 1, 3, 1, 8 ).Concat( Cells( 6, 8, 1, 8 ) ).ToArray();

	public int[][][] enemyPathGrids = { pathLayout, pathLayout, pathLayout, pathLayout, pathLayout, pathLayout, pathLayout, pathLayout };

	public int[][][] turretGrids = { turretLayout, turretLayout, turretLayout, turretLayout, turretLayout, turretLayout, turretLayout, turretLayout };

	// Per level, per wave: {enemy ID, count} pairs; the IDs index LevelMaster.enemyPrefabs.
	private int[][][][] levelWaves =
	{
		new int[][][] { Wave( 2, 3 ), Wave( 1, 2, 3, 2 ), Wave( 4, 2, 0, 1 ) },
		new int[][][] { Wave( 1, 3 ), Wave( 5, 2, 2, 2 ), Wave( 6, 2, 0, 1 ) },
		new int[][][] { Wave( 3, 3 ), Wave( 7, 1, 1, 3 ), Wave( 4, 3, 0, 2 ) },
		new int[][][] { Wave( 5, 3 ), Wave( 6, 2, 2, 3 ), Wave( 7, 2, 0, 2 ) },
		new int[][][] { Wave( 2, 4 ), Wave( 4, 3, 5, 2 ), Wave( 6, 3, 0, 2 ) },
		new int[][][] { Wave( 3, 4 ), Wave( 1, 3, 7, 2 ), Wave( 5, 3, 0, 3 ) },
		new int[][][] { Wave( 6, 4 ), Wave( 2, 3, 4, 3 ), Wave( 7, 3, 0, 3 ) },
		new int[][][] { Wave( 7, 4 ), Wave( 5, 3, 6, 3 ), Wave( 4, 4, 0, 4 ) }
	};

	public virtual bool IsAllSet()
	{
		return allSet;
	}

	public virtual void AllSet( bool value )
	{
		allSet = value;
	}

	public virtual void SetAll( int newHealth, int newScore, int newCash )
	{
		health = newHealth;
		score = newScore;
		cash = newCash;
	}

	/// <summary>
	/// A new Array on every call, one entry a wave, each wave an Array of int[] {enemy ID, count}:
	/// SpawnNewEnemy counts the entries down in place.
	/// </summary>
	public virtual UnityScript.Lang.Array WavesForLevel( int level )
	{
		return new UnityScript.Lang.Array( levelWaves[level].Select( wave => (object)new UnityScript.Lang.Array( wave.Select( entry => entry.Clone() ).ToArray() ) ).ToArray() );
	}

	private static int[][] Cells( int firstColumn, int lastColumn, int firstRow, int lastRow )
	{
		return Enumerable.Range( firstColumn, lastColumn - firstColumn + 1 ).SelectMany( column => Enumerable.Range( firstRow, lastRow - firstRow + 1 ).Select( row => new int[] { column, row } ) ).ToArray();
	}

	private static int[][] Wave( params int[] pairs )
	{
		return Enumerable.Range( 0, pairs.Length / 2 ).Select( i => new int[] { pairs[2 * i], pairs[2 * i + 1] } ).ToArray();
	}
}
