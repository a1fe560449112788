using UnityEngine;

public class TvOSFunctions : MonoBehaviour
{
	void Awake()
	{

		#if UNITY_TVOS
		#endif

	}
}
