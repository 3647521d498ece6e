using System;
using UnityEngine;

/// <summary>
/// Оружие дальнего боя
/// </summary>
public class RangedWeapon : Weapon
{

    /// <summary>
    /// Место вылета пули
    /// </summary>
    public GameObject Hole;


    /// <summary>
    /// Начальная скорость пули
    /// </summary>
    public float StartSpeed = 1;

    /// <summary>
    /// Максимальное ко-во выстрелов до перезарядки
    /// </summary>
    public int MagazineCapacity = 1;

    /// <summary>
    /// Время перезарядки
    /// </summary>
    public float ReloadTime = 1;
    private float _timeToReload = 0;

    /// <summary>
    /// Боезапас
    /// </summary>
    public ResourceType BulleType = ResourceType.HandMadeBullet;

    /// <summary>
    /// Пуля
    /// </summary>
    private GameObject bullet;
    private ParticleSystem particle;

    /// <summary>
    /// Ко-во выстрелов в обойме
    /// </summary>
    public int cartriges = 1;
    private float recoilTime = 0;

    private float recoilReduceTime = 1;
    private float recoilAngle;

    /// <summary>
    /// На сколько уменьшается точность
    /// </summary>
    public float Recoil = 1;
    protected Inventory inventory;
    private Transform hoderTransform;

    /// <summary>
    /// Звук выстрела
    /// </summary>
    public AudioClip ShotClip;
    private AudioSource sound;

    /// <summary>
    /// Инициализация оружия
    /// </summary>
    public void Start()
    {
        // The bullet prefab name is the BulleType name. A ParticleSystem child with a Renderer and
        // a grandparent transform are required.
        bullet = Resources.Load<GameObject>(BulleType.ToString());
        inventory = GetComponentInParent<Inventory>();
        sound = GetComponent<AudioSource>();
        particle = GetComponentInChildren<ParticleSystem>();
        particle.GetComponent<Renderer>().sortingLayerName = "FirstPlan";
        hoderTransform = transform.parent.parent;
        Debug.Log(hoderTransform.gameObject.name);

    }


    // Update is called once per frame
    void Update()
    {
        // Every recoilReduceTime seconds (1) the timer restarts and positive recoil drops back to
        // 0.
        recoilTime += Time.deltaTime;
        if (recoilTime > recoilReduceTime)
        {
            recoilTime = 0;
            if(recoilAngle > 0)
                recoilAngle = 0;
        }
    }

    /// <summary>
    /// Выстрелить
    /// </summary>
    /// <param name="point"></param>
    /// <param name="elapsedTime"></param>
    public void Fire(Vector2 point, float elapsedTime)
    {
        if(cartriges < 1)
            return;
        // elapsedTime accumulates; a shot fires only once the total exceeds AttackFrequncy, and
        // the timer then restarts.
        timeToAttack += elapsedTime;



        if (timeToAttack > AttackFrequncy)
        {


            timeToAttack = 0;

            if (GetComponent<AudioSource>())
                GetComponent<AudioSource>().PlayOneShot(ShotClip);
            DoRecoil();
            // Each shot costs 1 Durability and one cartridge.
            Durability--;
            if (cartriges < 1)
            {
                return;
            }


            DoDammage(point, Hole.transform.position);
            cartriges--;
           


        }
       
    }

    /// <summary>
    /// Увеличить отдачу
    /// </summary>
    private void DoRecoil()
    {
        recoilAngle += Recoil;
    }

    /// <summary>
    /// Перезарядка
    /// </summary>
    /// <param name="elapsedTime"></param>
    public bool Realod(float elapsedTime)
    {


        // Returns false only when full. True means reloading is in progress or finished on this
        // call; the timer carries over between calls.
        if (cartriges >= MagazineCapacity) return false;
        _timeToReload += elapsedTime;
        if (_timeToReload >= ReloadTime)
        {
            _timeToReload = 0;
            PintchBullet();
            Debug.Log("Reloaded");
           
        }
        return true;
        
    }

    /// <summary>
    /// Добавление патронов
    /// </summary>
    protected virtual void PintchBullet()
    {
        // Example: capacity 10 with 3 left asks for 7; the inventory may give fewer, or none.
        int needToReload = MagazineCapacity - cartriges;

        var ammunition = inventory.Take(BulleType, needToReload);
        cartriges += ammunition.Count;

    }

    /// <summary>
    /// Запуск снаряда, повреждения
    /// </summary>
    /// <param name="point"></param>
    /// <param name="position"></param>
    protected virtual void DoDammage(Vector3 point, Vector2 position)
    {
        // Recoil pushes the aim point by recoilAngle/10 upward and beyond the target in x. E.g.
        // recoilAngle 2 -> offset (±0.2, 0.2).
        var direction = (-transform.position + point + new Vector3(transform.position.x < point.x ? recoilAngle : -recoilAngle, recoilAngle, 0) / 10);
        direction.Normalize();
        var bull = Instantiate(bullet);
        if (transform.position.x > point.x)
        {
            // The bullet is mirrored on x when firing to the left.
            bull.transform.localScale = new Vector3(-1 * bull.transform.localScale.x, bull.transform.localScale.y,
                bull.transform.localScale.z);
        }

        bull.transform.position = position;
        // Force scales with StartSpeed - 1, so the default StartSpeed of 1 gives zero force.
        bull.GetComponent<Rigidbody2D>().AddForce(direction * (StartSpeed - 1));
        // The bullet is destroyed after 4 seconds.
        Destroy(bull, 4f);

        particle.Play();

    }

    /// <summary>
    /// Тип боеприпаса
    /// </summary>
    /// <returns></returns>
    public virtual ResourceType GetAmmo()
    {
        return BulleType;
    }
}
