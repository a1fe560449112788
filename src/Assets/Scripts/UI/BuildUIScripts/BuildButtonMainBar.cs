/*
 * Pulses a main-bar build button: each unlocked tick advances a counter, and every maxCounter
 * ticks the pulse fades out while growing, then snaps back.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BuildButtonMainBar : MonoBehaviour
{
	[SerializeField] private Image pulse;
	[SerializeField] private int maxCounter;
	[SerializeField] private int counter;

	public void Tick(bool isUnlocked)
    {
        if(isUnlocked)
        {
			counter++;
			if (counter >= maxCounter)
			{
				counter = 0;
				// SetUpdate(true) lets these tweens play even while Time.timeScale is zero.
				pulse.DOFade(0, 0.5f).SetUpdate(true);
				pulse.transform.DOScale(2.5f, 0.5f).SetUpdate(true).OnComplete(() => 
				{
					pulse.DOFade(1, 0.01f).SetUpdate(true);
					pulse.transform.DOScale(0.1f, 0.01f).SetUpdate(true);
				});
			}
		}

		else
        {
			counter = 0;
        }
		
	}
	
	
}
