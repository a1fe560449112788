/*
 * Keeps at most one blood decal per ground cell, reusing hidden sprites from a pool. Start reads
 * the player's blood setting, or the default, and SpawnBlood does nothing when it is off. Each
 * decal grows and fades in over one second, then slowly fades out and frees its sprite and cell.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class BloodOnGround : MonoBehaviour
{
    [SerializeField]
    private bool showBlood;

    public SpriteRenderer bloodPrefab;

    /// <summary>
    /// Sprites that have faded out and can be reused; bloodLocations holds the cells that currently
    /// have a decal.
    /// </summary>
    public List<SpriteRenderer> disabledBlood;
    public List<Vector2Int> bloodLocations;

    static BloodOnGround mInstance;
    void Awake()
    {
        mInstance = this;
    }
    public static BloodOnGround GetInstance()
    {
        return mInstance;
    }
    private void Start()
    {
        disabledBlood = new List<SpriteRenderer>();
        bloodLocations = new List<Vector2Int>();

        if (PlayerPrefs.HasKey(Settings.bloodValue))
        {
            // Any nonzero stored value turns blood on.
            showBlood = PlayerPrefs.GetInt(Settings.bloodValue) == 0 ? false : true;
        }
        else
        {
            showBlood = Settings.defaultBloodValue;
        }
    }

    public void SpawnBlood(int x, int z, float percent)
    {
        if (!showBlood)
            return;

        bool exists = false;
        for (int i = 0; i < bloodLocations.Count; i++)
        {
            if (bloodLocations[i].x == x)
            {
                if (bloodLocations[i].y == z)
                {
                    exists = true;
                }
            }
        }
        if (!exists)
        {
            SpriteRenderer blood = null;
            if (disabledBlood.Count > 0)
            {
                blood = disabledBlood[0];
                disabledBlood.RemoveAt(0);

                blood.gameObject.SetActive(true);
                // Cell centre, just above the ground, laid flat by the X rotation.
                blood.transform.position = new Vector3(x + 0.5f, 0.01f, z + 0.5f);
                blood.transform.rotation = Quaternion.Euler(90, 0, 0);
                
            }
            else
            {
                blood = Instantiate(bloodPrefab, new Vector3(x + 0.5f, 0.01f, z + 0.5f), Quaternion.Euler(90, 0, 0));
            }
            blood.transform.SetParent(transform);
            var location = new Vector2Int(x, z);
            bloodLocations.Add(location);

            blood.transform.localScale = new Vector3(0f, 0f, 0f);
            // A percent of 1 gives a final scale of 0.5.
            var maxScale = percent * 0.5f;
            var time = 1f;
            var alpha = Random.Range(0.3f, 0.5f);
            blood.DOFade(alpha, time);
            blood.transform.DOScale(maxScale, time);

            // Starts six seconds after spawning and lasts 200 seconds; then the sprite returns to
            // the pool and its cell is freed.
            blood.DOFade(0f, 200f).SetDelay(time + 5f).OnComplete(() =>
            {
                blood.gameObject.SetActive(false);
                disabledBlood.Add(blood);
                bloodLocations.Remove(location);
            });
            return;

        }

    }
}
