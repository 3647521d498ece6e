/*
 * Draws three on-screen buttons beside the current building preview (cancel, mirror and place,
 * left to right) and applies them to the Builder in currentBuild. Placing goes through
 * Builder.Place, and the preview stays current until it reports isPlaced; placing a campfire also
 * moves the player's respawn point. Cancel returns one building item of that type to the inventory
 * and destroys the preview.
 */
using UnityEngine;

public class Constructor : MonoBehaviour
{

    public Builder currentBuild;

    Inventory inventory;

    Texture2D buildTexture2D; 
    Texture2D cancelTexture2D;
    Texture2D flipTexture2D;


    public GUISkin Skin;

    public GameObject Builder;

    // Use this for initialization
    void Start()
    {
        inventory = GetComponent<Inventory>();
        buildTexture2D = Resources.Load<Texture2D>("Icon/Place");
        cancelTexture2D = Resources.Load<Texture2D>("Icon/Cancel");
        flipTexture2D = Resources.Load<Texture2D>("Icon/Flip");
        control = GetComponent<PlayerControl>();
    }

    PlayerControl control;

    void OnGUI()
    {
        // Nothing is drawn while no preview is active.
        if (currentBuild == null)
            return;
        GUI.skin = Skin;

        Vector3 screenPoint = Camera.main.WorldToScreenPoint(currentBuild.Placer.transform.position);
        // GUI y runs down from the top, so the screen y is flipped with Screen.height; each button
        // is a 64-pixel square.
        if (GUI.Button(new Rect(screenPoint.x + 32, Screen.height - screenPoint.y, 64, 64), buildTexture2D))
        {
            Build();
        }
        if (GUI.Button(new Rect(screenPoint.x - 16, Screen.height - screenPoint.y, 64, 64), flipTexture2D))
        {
            Flip();
        }
        if (GUI.Button(new Rect(screenPoint.x - 64, Screen.height - screenPoint.y, 64, 64), cancelTexture2D))
        {
            Cancel();
        }

    }

    void Flip()
    {
        if (currentBuild)
        {
            // Mirrors only the x scale and keeps y and z.
            currentBuild.gameObject.transform.localScale = new Vector3(-currentBuild.gameObject.transform.localScale.x,
                                                                currentBuild.gameObject.transform.localScale.y, currentBuild.gameObject.transform.localScale.z);
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Build()
    {
        if (currentBuild)
        {
            currentBuild.Place();
            // Place can refuse a blocked site; the preview then stays current for another try.
            if (currentBuild.isPlaced) 
            {
                if (currentBuild.ResourceType == ResourceType.CampFire && control)
                {
                    // Respawn goes half a unit above this object's own position, not above the
                    // fire.
                    control.RespawnPoint = transform.position + new Vector3(0, 0.5F, 0);
                }
                currentBuild = null;
                
            }
        }

    }

    public void Cancel()
    {
        // Returns a fresh one-count item of the preview's type; it expects currentBuild to be set,
        // as it is whenever OnGUI shows the button.
        inventory.Add(new BuidingItem { Count = 1, MaxCount = 30, ResourceType = currentBuild.ResourceType });
        Destroy(currentBuild.gameObject);
        currentBuild = null;
    }
}
