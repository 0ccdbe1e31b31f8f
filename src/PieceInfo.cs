/*
 * Plain data record for one customization piece, with no behaviour of its own.
 */
using UnityEngine;

public class PieceInfo {
	public GameObject mPiece;
	public Vector3 mPosition;
	public float mWaitTime;
	public GameEnums.CUSTOMIZATION_PART mPart;
	public GameEnums.ELEMENTS mElement;
}
