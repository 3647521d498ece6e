/*
 * Builds a randomized loot list for a bot at start from the shared World.Items catalogue. Once the
 * sibling BotControl reports zero hit points, it spawns "Drop" prefabs for a random subset of that
 * list plus every item in FullDrop. Both lists are then cleared, so dropping happens on a single
 * frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class BotDrop : MonoBehaviour {

    BotControl _botControl;

    public ResourceType[] Loot;

    public List<InvenotryItem> Items = new List<InvenotryItem>();

    public List<InvenotryItem> FullDrop = new List<InvenotryItem>();

    void Start()
    {
        _botControl = GetComponent<BotControl>();

        foreach (ResourceType resourceType in Loot)
        {
            // Loot types with no catalogue entry are skipped.
            if (World.Items.All(c => c.ResourceType != resourceType))
            {
                continue;
			}

			// Cloned, so the count and durability changes below leave the catalogue entry
			// untouched.
			InvenotryItem item = World.Items.First(c => c.ResourceType == resourceType).Clone();

			Debug.Log(item.ResourceType);

            // Random.Range with ints excludes its max. MaxCount 30 gives a bound of 10, so the
            // count is 1 to 9. MaxCount 2 gives Range(1, 1), which returns 1.
            item.Count = Random.Range(1, Mathf.Clamp(item.MaxCount / 3, 1, item.MaxCount / 3 + 1));

            if (item is PapperDollItem)
            {
                ((PapperDollItem)item).Durability = Random.Range(((PapperDollItem)item).Durability * 0.3f, ((PapperDollItem)item).Durability / 2 * 0.75f);   
            }

            Items.Add(item);
        }
    }

    void Update() 
    {
        if (_botControl.HitPoints <= 0)
        {   
            if (Items.Count > 0 || FullDrop.Count > 0)
            {
                // Number of random picks is Items.Count / 3 with a minimum of 1, so 7 items give 2
                // picks. Picks are independent and can repeat the same item.
                for (int i = 0; i < Mathf.Clamp(Items.Count / 3, 1, Items.Count / 3 + 1); i++)
                {
                    if (Items.Count > 0)
                    {
                        Drop(Items[Random.Range(0, Items.Count)].Clone());    
                    }
                }

                foreach (var invenotryItem in FullDrop)
                {
                    Drop(invenotryItem.Clone());
                }
                
                Items.Clear();
                FullDrop.Clear();
            }

        }
    }

    private void Drop(InvenotryItem invenotryItem)
    {
        GameObject drop = Instantiate(Resources.Load<GameObject>("Drop"));
        drop.GetComponent<DropItem>().Item = invenotryItem;
        // Spawn point lies 0.3 times the x scale ahead of the bot, so a mirrored bot drops on its
        // other side, with up to 0.1 of random jitter.
        Vector2 pos = new Vector2(transform.position.x + 0.3F * transform.localScale.x, transform.position.y);
        drop.transform.position = new Vector2(pos.x + Random.Range(-0.1f, 0.1f), pos.y);
    }

}
