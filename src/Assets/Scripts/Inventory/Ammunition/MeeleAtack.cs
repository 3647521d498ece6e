using UnityEngine;

/// <summary>
/// Ближняя атака игрока
/// </summary>
public class MeeleAtack : MonoBehaviour
{

    /// <summary>
    /// На что настраиваются мобы чтобы нанесте удар, так же цель для наведения курсора
    /// </summary>
    public Dammage Target;

    /// <summary>
    /// Наведен ли курсор на противника
    /// </summary>
    public bool IsOnTarget;

    /// <summary>
    /// Расстояние с которого можно атаковать
    /// </summary>
    public float SearchRadius = 0.2f;

    /// <summary>
    /// Уровень врага, куда наноситься урон
    /// </summary>
    public LayerMask EnemyLayer;

    public Transform Tester;

    // Use this for initialization
    void Start()
    {

    }

    void FixedUpdate()
    {

        // Without Tester nothing updates, so Target and IsOnTarget keep their last values.
        if (Tester)
        {
            // Only one collider in EnemyLayer within SearchRadius is used. IsOnTarget is true even
            // when that collider has no Dammage in its parents and Target is null.
            var col = Physics2D.OverlapCircle(Tester.position, SearchRadius, EnemyLayer);
            if (col != null)
            {
                Target = col.GetComponentInParent<Dammage>();
                IsOnTarget = true;
            }
            else
            {
                Target = null;
                IsOnTarget = false;
            }
        }
    }
}
