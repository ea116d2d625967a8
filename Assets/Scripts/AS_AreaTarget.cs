using UnityEngine;

/*! Area target */
public struct AS_AreaTarget
{
	/*! Area action slot */
	public static int[][] slot = 
	{ 
		new int[1]{0},						 	// undefined
		new int[1]{0},							// SINGLE
		new int[9]{0,1,2,3,4,5,6,7,8},			// FALL (middle)
		new int[5]{4,3,7,5,1},					// CROSS
		new int[3]{0,1,2},						// VERTICAL
		new int[3]{3,4,5},						// VERTICAL
		new int[3]{6,7,8},						// VERTICAL
		new int[3]{6,3,0},						// HORIZONTAL
		new int[5]{0,2,4,6,8},					// CROSS_X
		new int[6]{0,2,3,5,6,8},				// PINCER
		new int[3]{2,4,6},						// DIAGONAL_2
		new int[3]{0,4,8},						// DIAGONAL_1
		new int[4]{0,2,6,8},					// BOX
		new int[4]{1,3,5,7},					// ANTI_CROSS
		new int[6]{3,4,5,6,7,8},				// ROW_2
		new int[6]{0,1,2,3,4,5},				// ROW_1
		new int[7]{0,1,2,4,6,7,8},				// LEFT
		new int[7]{0,2,3,4,5,6,8},				// RIGHT
		new int[3]{6,3,0},						// COLUMN_1
		new int[3]{7,4,1},						// COLUMN_2
		new int[3]{8,5,2},						// COLUMN_3
		new int[9]{0,1,2,3,4,5,6,7,8}			// ALL_RANGE
	};
}
