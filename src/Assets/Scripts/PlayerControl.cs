/*
 * Drives the player character: FixedUpdate reads axis input and walks, jumps or steers a found
 * transport, Update turns touches into ranged fire, and OnGUI draws health, effect and hunger
 * icons. Components are looked up once in Start, so every other method relies on Start having run.
 * HitPoints is shared state that Survive, PlayerDammage and AggressiveEffets also change; below
 * zero, Update only resets animation and removes any ride joint. flipRight records facing and Flip
 * mirrors the sprite's X scale to match it.
 */
using UnityEngine;
using System;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PlayerControl : MonoBehaviour
{



    /// <summary>
    /// Becomes true after moving toward negative X and false after moving toward positive X; only
    /// Flip changes it, together with the X scale.
    /// </summary>
    private bool flipRight;
    private Animator animator;
    public Gather gather;
    public MeeleAtack meeleAtack;
    public Weapon meeleWeapon;
    public RangedWeapon rangedWeapon;
    /// <summary>
    /// Can exceed MaxHitPoints: Survive.Heal allows up to 120 percent, while Survive.Eat clamps at
    /// MaxHitPoints.
    /// </summary>
    public float HitPoints = 50f;
    public float MaxHitPoints = 50f;

    public Vector3 RespawnPoint;

    private Dammage dammage;

    private Inventory inventory;

    public float MaxSpeed = 10f;

    public bool Stealth;

    private Crafting crarfting;

    private PapperDoll papperDoll;

    private bool reloading;

    private Survive survive;

    private LadderHelper stairs;

    private Texture2D healthTexture2D;
    private Texture2D[] effectsTexture2D;
    private Texture2D foodTexture2D;

    void OnGUI()
    {
        // Nothing is drawn while the UI interactor reports a pause.
        if(_interractor.isPaused) return;

        GUI.skin = skin;
        GUI.Box(new Rect(16, 16, 64, 64), healthTexture2D);
        // The percentage is truncated to an integer, e.g. 37 of 50 shows 74.
        GUI.Label(new Rect(80,32,64,64), ((int)(HitPoints/MaxHitPoints*100)).ToString(),_guiStyle);
      for(int i = 0;i<survive.Effects.Length;i++)  
      {
          if (survive.Effects[i].Amount > 0f)
          {
              // Effect rows are stacked 32 pixels apart below the health box, and each row repeats
              // its icon once per 0.01 of Amount, 10 pixels apart.
              for (int j = 0; j < survive.Effects[i].Amount * 100;j++ )
                GUI.Box(new Rect(16+j*10, 16 + 32*i + 64, 64, 64), effectsTexture2D[(int)survive.Effects[i].Type]);
          }
      }

       if(survive.Hunger>0f)
       {
           // One food icon per 0.2 of hunger, e.g. Hunger 1 gives 5 icons.
           for (int j = 0; j < (int)(survive.Hunger*5); j++)
                GUI.Box(new Rect(16 + j * 10,16 +32* 5, 64, 64), foodTexture2D);
       }
       
       
    }

    private UIInterractor _interractor;

    private void Move(Vector2 dir)
    {



        // Ignored while dead or crafting.
        if (HitPoints < 0f||crarfting.InProcess)
            return;



        float vertical = dir.y;

        float horizontal = dir.x;
        // Any vertical input, including downward, marks the ladder helper as in use.
        stairs.UseStairs = Math.Abs(dir.y) > 0.0001f;
        // Downward input sets Stealth and stops the run animation without moving the body.
        if (vertical < 0)
        {
            Stealth = true;
            Stop();
            return;
        }
        // Jump if movPlayer up
        if (vertical > 0)
        {
            if (!fly)
            {
                // Jump velocity is fixed at 2 up and 1 sideways, pointed by flipRight rather than
                // by the horizontal input.
                GetComponent<Rigidbody2D>().velocity = new Vector2(flipRight ? -1 : 1, 2);

                // fly stays set until OnCollisionEnter2D clears it, so no second jump starts in
                // the air.
                fly = true;
            }

        }
        else
        {

            Stealth = false;
        }

        var movement = horizontal*MaxSpeed;


        if (!fly)
        {
            // Only X is replaced, so gravity and a jump keep their Y velocity; in the air
            // horizontal input is ignored.
            GetComponent<Rigidbody2D>().velocity = new Vector2(movement, GetComponent<Rigidbody2D>().velocity.y);

            // Speed is ten times the absolute velocity, e.g. input 0.5 at MaxSpeed 10 gives 50.
            animator.SetFloat("Speed", Mathf.Abs(movement * 10));
        }
        else
        {
            Stop();
        }
    }

    public Texture2D doorTexture2D { get; set; }

    public void DoPickUp()
    {
        gather.PickUp();
    }

    UnityEngine.GUIStyle _guiStyle;

    

    // Use this for initialization
    void Start()
    {
        stairs = GetComponent<LadderHelper>();
    
        animator = GetComponent<Animator>();

        survive = GetComponent<Survive>();

        gather = GetComponent<Gather>();

        meeleAtack = GetComponent<MeeleAtack>();

        meeleWeapon = GetComponentInChildren<Weapon>();

        rangedWeapon = GetComponentInChildren<RangedWeapon>();

        dammage = GetComponent<Dammage>();

        // Disables collisions between layers 0 and 10 for the whole 2D physics world, not just
        // this object.
        Physics2D.IgnoreLayerCollision(0, 10);

        inventory = GetComponent<Inventory>();

        animator.SetFloat("HitPoint", HitPoints);

        crarfting = GetComponent<Crafting>();

        papperDoll = GetComponent<PapperDoll>();

        _interractor = GetComponent<UIInterractor>();

        healthTexture2D = Resources.Load<Texture2D>("Icon/Health");

        // effectsTexture2D is indexed in OnGUI by the effect type's numeric value, so this order
        // must follow that enum.
        effectsTexture2D = new[]{Resources.Load<Texture2D>("Icon/Blood"),Resources.Load<Texture2D>("Icon/Bio"),Resources.Load<Texture2D>("Icon/Radio")};

        foodTexture2D = Resources.Load<Texture2D>("Icon/Food");
        
        doorTexture2D = Resources.Load<Texture2D>("Icon/Door");

        _guiStyle = new GUIStyle()
                        {
                            fontSize = 25,

                            fontStyle = FontStyle.Bold,
                            normal = new GUIStyleState()
                                     {
                                         textColor = Color.white

                                     }


                        };

    }

    // Update is called once per frame
    void Update()
    {

        // At exactly zero FixedUpdate already stops, but this branch does not run until hit points
        // go below zero.
        if (HitPoints < 0)
        {
            animator.SetFloat("HitPoint", 0f);

            animator.SetFloat("Speed", 0f);

            animator.SetBool("Gather", false);

            if (GetComponent<DistanceJoint2D>())
                Destroy(GetComponent<DistanceJoint2D>());
            return;
        }

        // While crafting, the run animation stops and touch fire is skipped.
        if (crarfting.InProcess)
        {
            animator.SetBool("Crafting", true);
            Stop();
            return;
        }

        animator.SetBool("Crafting", false);

        animator.SetFloat("HitPoint", HitPoints);



        // Fires at the first touch that is not over a UI element and has not ended; without such a
        // touch the ranged weapon is hidden and the fire animation cleared.
        if (Input.touches.Any(touch => !EventSystem.current.IsPointerOverGameObject(touch.fingerId) && touch.phase != TouchPhase.Ended))
        {
            foreach (var touch in Input.touches)
            {
                if (!EventSystem.current.IsPointerOverGameObject(touch.fingerId) && touch.phase != TouchPhase.Ended)
                {



                   StartFire(touch.position);
                   break;
                }
            }
        }
        else
            if (rangedWeapon)
            {
                animator.SetBool("Fire", false);
                rangedWeapon.GetComponent<SpriteRenderer>().enabled = false;
            }






    }

    /// <summary>
    /// Turns to face the target before firing: a point at or left of the character flips only if
    /// flipRight is false, a point to the right only if it is true.
    /// </summary>
    private void StartFire(Vector3 screenPos)
    {
        if (!rangedWeapon)
            return;

       
            rangedWeapon.GetComponent<SpriteRenderer>().enabled = true;

            animator.SetBool("Fire", true);

            Vector3 worldPos = Camera.main.ScreenToWorldPoint(screenPos);

            if (worldPos.x <= transform.position.x && !flipRight)
            {
                Flip();
            }
            else if (worldPos.x > transform.position.x && flipRight)
            {
                Flip();
            }

            rangedWeapon.Fire(worldPos, Time.deltaTime);
       
    }

    public void DropAll(int gameMode)
    {
        animator.SetBool("Fire", false);

        // Game modes below 2 also drop equipped paper-doll items; the inventory is dropped in
        // every mode.
        if (gameMode < 2)
        {
            papperDoll.DropAll();

        }

        inventory.DropAll();
    
    }

    private bool fly;

    private float vertical;

    private float horizontal;

    /// <summary>
    /// Shows the crafting and paper-doll panels together with the inventory.
    /// </summary>
    private void OpenCloseInventory()
    {
        crarfting.ShowCrafting = inventory.ShowInventory;
        papperDoll.ShowPaperDoll = inventory.ShowInventory;
    }

    public void StopReload()
    {
        animator.SetBool("Reload", false);
        if (rangedWeapon != null)
        {
            rangedWeapon.GetComponent<SpriteRenderer>().enabled = false;

        }

        reloading = false;
    }

    public void StopGather()
    {
        if (meeleWeapon)
        {
            meeleWeapon.GetComponent<SpriteRenderer>().enabled = false;

        }

        animator.SetBool("Gather", false);

        animator.speed = 1f;
    
    }

    private bool isRide;

    /// <summary>
    /// Toggles riding the transport found by Gather. Mounting makes this its driver, reparents it
    /// under the World and pins the player to its seat with a zero-length DistanceJoint2D;
    /// dismounting reparents it to the biome at its current X and removes the joint.
    /// </summary>
    public void Ride()
    {
        if(!gather.FoundetTransport)
            return;

        if(!isRide)
        {
            gather.FoundetTransport.Driver = this;
            gather.FoundetTransport.transform.parent = GetComponentInParent<World>().transform;
            isRide = true;
            animator.SetBool("Ride", true);

            var joint = gameObject.AddComponent<DistanceJoint2D>();

            joint.connectedBody = gather.FoundetTransport.GetComponent<Rigidbody2D>();

            joint.distance = 0f;

            joint.connectedAnchor = gather.FoundetTransport.SeatPlace;

        }
        else
        {
            isRide = false;

            gather.FoundetTransport.transform.parent = GetComponentInParent<World>().GetBiom(gather.FoundetTransport.transform.position.x).transform;

            
            animator.SetBool("Ride",false);

            if(GetComponent<DistanceJoint2D>())
                Destroy(GetComponent<DistanceJoint2D>());

            if (gather.FoundetTransport)
                gather.FoundetTransport.Driver = null;

        }
    
    }

    public void MeleeAttack()
    {
        if(!meeleWeapon)
            return;

        animator.SetBool("Gather", true);
        // Animation speed is the inverse of AttackFrequncy, e.g. 0.5 gives speed 2; the hit lands
        // only when Weapon.Attack's timer passes AttackFrequncy.
        animator.speed = 1/meeleWeapon.AttackFrequncy;
        meeleWeapon.GetComponent<SpriteRenderer>().enabled = true;
        if (meeleAtack.IsOnTarget)
            meeleWeapon.Attack(meeleAtack.Target, Time.deltaTime);
    }

    public void DoReload()
    {
        if(!rangedWeapon)
            return;

        
        rangedWeapon.GetComponent<SpriteRenderer>().enabled = true;

        // The Reload flag follows the weapon's Realod result for this frame.
        animator.SetBool("Reload", rangedWeapon.Realod(Time.deltaTime));

        reloading = true;

    }

    public void DoGather()
    {

        if (!meeleWeapon)
            return;

        animator.SetBool("Gather", true);

        // Here animation speed equals AttackFrequncy itself, unlike MeleeAttack, which uses its
        // inverse.
        animator.speed = meeleWeapon.AttackFrequncy;

        meeleWeapon.GetComponent<SpriteRenderer>().enabled = true;


        // Gathering progress advances by this frame's duration.
        gather.Extract(TimeSpan.FromSeconds(Time.deltaTime));


    }

    public Vector2 moveVector;
    void FixedUpdate()
    {
        if (HitPoints <= 0)
            return;

        // Bleeding is subtracted on every physics step, so it acts as a per-step loss.
        HitPoints -= dammage.Bleeding;

        float vert = Input.GetAxis("Vertical");
        // Axis values within 0.05 of zero count as no input, e.g. 0.03 becomes 0.
        moveVector = new Vector2(moveVector.x, Math.Abs(vert) > 0.05f ? vert : 0f);
        animator.SetFloat("Vertical", moveVector.y);

        float hor = Input.GetAxis("Horizontal");

        moveVector = new Vector2(Math.Abs(hor) > 0.05f ? hor : 0f, moveVector.y);

        // While riding a found transport, horizontal input sets the vehicle speed instead of
        // moving the player, and facing still follows the input.
        if (!isRide || !gather.FoundetTransport)
            Move(moveVector);

        else
        {
            gather.FoundetTransport.SetSpeed(moveVector.x);

        }
        if (moveVector.x < 0 && !flipRight)
        {
            Flip();
        }
        else if (moveVector.x > 0 && flipRight)
        {
            Flip();
        }
    }



    void OnCollisionEnter2D(Collision2D coll)
    {
        // Any collision counts as landing and allows the next jump.
        fly = false;
    }

    private void Stop()
    {
        animator.SetFloat("Speed", 0);

    }

    /// <summary>
    /// Mirrors the sprite by negating the X scale and turns a child light to match; with scale.x of
    /// -1 the light's X rotation becomes -90.
    /// </summary>
    private void Flip()
    {
        flipRight = !flipRight;
        Vector3 scale = transform.localScale;
        scale.x = -scale.x;
        transform.localScale = scale;

        var light = GetComponentInChildren<Light>();
        if (light)
            light.transform.localEulerAngles = new Vector3(scale.x * 90, 0, 0);
    }

    public void SetInstrument(Instrument instrument)
    {
        animator.SetBool("Gather", false);
        gather.SetInstrument(instrument);
    }

    public void SetMeeleWeapon(Weapon weapon)
    {
        meeleWeapon = weapon;
    }

    public void SetRangetWeapon(RangedWeapon weapon)
    {
        animator.SetBool("Fire", false);
        rangedWeapon = weapon;
    }

    public AudioClip UseClip;

    public UnityEngine.GUISkin skin;
    private MouseLook[] _look;

    /// <summary>
    /// Dispatches by item type and returns true for equipment, food, medicine and buildings; a
    /// recipe is learned and removed here but returns false, as do null, empty and unrecognised
    /// items. The use sound plays for every non-empty item.
    /// </summary>
    public bool Use(InvenotryItem selectedItem)
    {
        if (selectedItem == null || selectedItem.Count < 1)
            return false;

        GetComponent<AudioSource>().PlayOneShot(UseClip);

        if (selectedItem is PapperDollItem)
        {
            // The equipment path removes and equips inventory.SelectedItem rather than the passed
            // item.
            inventory.Items.Remove(inventory.SelectedItem);

            papperDoll.PutOn(inventory.SelectedItem as PapperDollItem);

            inventory.SelectedItem = null;

            return true;

        }
        if (selectedItem is FoodItem)
        {
            var foodItem = selectedItem as FoodItem;

            survive.Eat(foodItem);

            return true;

        }

        if (selectedItem is ReceptItem)
        {
            var receptItem = selectedItem as ReceptItem;

            crarfting.AddRecept(receptItem);

            inventory.Items.Remove(selectedItem);

            return false;

        }


        if (selectedItem is MedicalItem)
        {
            var medicalItem = selectedItem as MedicalItem;

            survive.Heal(medicalItem);

            return true;

        }

        if (selectedItem is BuidingItem)
        {
            var cons = GetComponent<Constructor>();

            if (cons.currentBuild != null)
            {
                cons.Cancel();
            }

            // Any build in progress is cancelled first, then a prefab named after the resource
            // type is loaded from Resources and becomes the Constructor's current build.
            var go = Instantiate(Resources.Load<GameObject>(string.Format("{0}", selectedItem.ResourceType)));

            go.transform.parent = transform.parent;

            go.transform.position = transform.position;

            go.name = selectedItem.ResourceType.ToString();

            go.GetComponent<Builder>().Placer = cons.Builder;
         

            cons.currentBuild = go.GetComponent<Builder>();

            return true;
        }

        // Reached only when the item matches none of the handled types.
        Debug.Log("Хрень какаято");

        return false;
    }

    /// <summary>
    /// Unlike DropAll(int), always drops paper-doll items as well.
    /// </summary>
    public void DropAll()
    {
        animator.SetBool("Fire", false);

      
            papperDoll.DropAll();

        



        inventory.DropAll();
    }
}
