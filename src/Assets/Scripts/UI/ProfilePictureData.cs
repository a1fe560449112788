/*
 * Asset holding sprite arrays for profile pictures: body, hair and clothing per sex, plus
 * mustaches and beards.
 */
using UnityEngine;

public class ProfilePictureData : ScriptableObject {

	public Sprite[] maleBodySprites;
	public Sprite[] maleHairSprites;
	public Sprite[] maleClotheSprites;
	public Sprite[] mustacheSprites;
	public Sprite[] beardSprites;

	public Sprite[] femaleBodySprites;
	public Sprite[] femaleHairSprites;
	public Sprite[] femaleClotheSprites;

}
