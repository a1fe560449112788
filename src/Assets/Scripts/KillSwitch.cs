using DragAndDrop.Controllers;
using DragAndDrop.Objects;
using DragAndDrop.UI;
using UnityEngine;

public class KillSwitch : MonoBehaviour
{
    Animator anim;
    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
       
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown("1")){
            anim.SetBool("isDead", true);
        }
    }
}
