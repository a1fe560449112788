using DragAndDrop.Controllers;
using DragAndDrop.UI.UiVariants;
using UnityEngine;

public class PanelControl : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void PanelToggle(){

        if(this.gameObject.activeSelf){
            this.gameObject.SetActive(false);
        }else{
            this.gameObject.SetActive(true);
        }
    }
}
