/*
 * Gives a tracked model a separate click box. OnEnable creates the box through the resource system
 * once and caches its collider and follower. Start copies the model's own box collider shape onto
 * the box, points the follower at this transform and turns the model's collider off. Enabling,
 * disabling and destroying the model shows, hides and destroys the box.
 */
using UnityEngine;
using NORTERIX;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CharacterTarget : MonoBehaviour {
    
    private GameObject box;
    private BoxCollider boxcollider;
    private BoxCollider mycollider;
    private CharacterBoxFollow characterBoxFollow;

	void Start () {
        // OnEnable runs before Start, so the box and cached components already exist here.
        boxcollider.center = mycollider.center;
        boxcollider.size = mycollider.size;
        characterBoxFollow.SetTarget(transform);
        mycollider.enabled = false;
    }
	
	void Update () {
		// Turns the model's collider off again whenever it is found on, so taps land on the
		// generated box.
		if(mycollider.enabled)
        {
            mycollider.enabled = false;
        }
    }

    void OnEnable()
    {
        if(mycollider==null)
        {
            mycollider = GetComponent<BoxCollider>();
        }
        if (box == null)
        {
            box = ResourceSystem.Instance.GenerateBox("box");
        }
        if(boxcollider==null)
        {
            boxcollider = box.GetComponent<BoxCollider>();
        }
        if (characterBoxFollow == null)
        {
            characterBoxFollow = box.GetComponent<CharacterBoxFollow>();
        }
        characterBoxFollow.SetVisable(true);
    }

    void OnDisable()
    {
        if (box != null)
        {
            characterBoxFollow.SetVisable(false);
        }
    }

    void OnDestroy()
    {
        Destroy(box);
    }

    public void SetBoxVisible(bool show)
    {
        if (box != null)
        {
            characterBoxFollow.SetVisable(show);
        }
    }
}
