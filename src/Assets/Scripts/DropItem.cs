/*
 * Ground pickup holding one inventory item; setting Item also loads the sprite named after the
 * item's ResourceType number.
 */
using UnityEngine;

public class DropItem : MonoBehaviour
{

    InvenotryItem _item;

    public InvenotryItem Item
    {
        get
        {
            return _item;
        }
        set
        {
            _item = value;

            if (value != null)
            {
                // Format pads to two digits: a ResourceType value of 7 loads "ResourceItem/07".
                // Setting null keeps the old sprite.
                GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(string.Format("ResourceItem/{0:00}", (int)Item.ResourceType));
            }
        }

    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
