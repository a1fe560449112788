/*
 * Clones the assigned button countOfAnimations times at startup and stacks the copies upward under
 * this object, starting at y 115 and stepping by the button's height, so a height of 40 gives y
 * 115, 155 and 195.
 */
using DG.Tweening;
using UnityEngine;

public class DeathButtonControl : MonoBehaviour
{
    public int countOfAnimations;

    

    public UnityEngine.UI.Button button;

    // Start is called before the first frame update
    void Start()
    {
        for(int i =0; i <countOfAnimations; i ++){
            var rect = button.GetComponent<RectTransform>().sizeDelta;
            var height = button.GetComponent<RectTransform>().sizeDelta.y;

            var position = new Vector2(0, 115 + height * i);

            var instance = Instantiate(button, position, Quaternion.identity);
            var instanceRect = instance.GetComponent<RectTransform>();
            instance.transform.SetParent(this.transform);
            // This is set after parenting so the offset is measured from the new parent's anchors.
            instanceRect.anchoredPosition = position;
        }
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
