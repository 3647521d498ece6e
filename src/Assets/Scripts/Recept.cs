/*
 * Crafting keeps the recipes an object knows and runs timed crafting against its Inventory.
 * DoCraft takes the current recipe's components and starts the timer, and Update adds the result
 * once SpentTime has passed. DoThink instead runs a 10-second timer with no recipe, after which
 * CreateRecept may grant a random unknown recipe item from BiomBuilder.ReceptLoot. AddRecept
 * learns a recipe, first adding recipes for components that qualify, and raises Change. Recept is
 * the serializable recipe: component counts, result item and time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Xml.Serialization;

public class Crafting : MonoBehaviour
{
	public event EventHandler<EventArgs> Change;

	public List<Recept> AwailbeRecepts;
	public bool ShowCrafting = false;
	private Inventory inventory;
	public Recept currentRecept;
	public float processTime = 0;
	public GUISkin Skin;
	public bool InProcess = false;
	private GUIStyle _guiStyle;
	private GUIStyle _guiStyleGreen;
	private GUIStyle _guiStyleRed;
	
	public void DoCraft()
	{
	    // Requires a Gather on the same object.
	    var isWorckBench = GetComponent<Gather>().IsWorckBenchFound;
		// Components are taken only when all are present and the workbench rule holds. Otherwise
		// nothing changes. currentRecept must be set.
		if (CheckInventory(currentRecept))
		{
            if (isWorckBench || !currentRecept.IsNeedWorckBench)
            {
                foreach (var component in currentRecept.Components)
                {
                    inventory.Take(component.Key, component.Value);
                }
                InProcess = true;
            }
        }
	}

	public void DoThink()
	{
		InProcess = true;
		currentRecept = null;
	}

	private bool CheckInventory(Recept awailbeRecept)
	{
		foreach (var component in awailbeRecept.Components)
		{
			if (inventory.Count(component.Key) < component.Value)
				return false;
		}
		return true;
	}

	public void GetStartRecepts()
	{
	}

	void Start()
	{
		World world = GetComponentInParent<World>();
		inventory = gameObject.GetComponent<Inventory>();
		// Recipes set beforehand are kept. With a World parent whose game mode is below 1, every
		// loot recipe is learned. Otherwise the only recipe is 2 wood for a wooden club with 20
		// durability, taking 2 seconds.
		if (AwailbeRecepts != null && AwailbeRecepts.Count >= 1) return;
	    if (world && world.gameMode < 1)
	    {
	        AwailbeRecepts = BiomBuilder.ReceptLoot.Select(c => c.Recept).ToList();
	        return;
	    }
	    AwailbeRecepts = new List<Recept>
	                        {
	                            new Recept
	                            {
	                                Components = new SerializableDictionary<ResourceType, int>
	                                             {{ResourceType.Wood, 2}},
	                                Result = new PapperDollItem
	                                         {
	                                             Count = 1,
	                                             MaxCount = 1,
	                                             ResourceType = ResourceType.WoodenClub,
	                                             SlotType = PapperDollSlotType.Instrument,
	                                             Durability = 20
	                                         },
	                                SpentTime = 2
	                            }
	                        };
	}

	void Update()
	{
		if (InProcess)
		{
			processTime += Time.deltaTime;
			// A null recipe means DoThink started the timer.
			if (currentRecept == null)
			{
				if (processTime >= 10)
					CreateRecept();
			}
			else
				if (processTime >= currentRecept.SpentTime)
					Create();
		}
	}

	private void CreateRecept()
	{
		// The timer is cleared before drawing, so thinking ends even when no recipe is granted.
		processTime = 0;
		InProcess = false;

		// Up to 50 random draws are made. A draw is skipped when its result type is already known
		// or the inventory lacks any component type, and only presence is checked, not amount. A
		// recipe with no components is never chosen, because hasComponents stays false.
		for (int i = 0; i < 50; i++)
		{
			var receptItem = BiomBuilder.ReceptLoot[UnityEngine.Random.Range(0, BiomBuilder.ReceptLoot.Count)];
			if (AwailbeRecepts.Any(c => c.Result.ResourceType == receptItem.Recept.Result.ResourceType)) continue;
			bool hasComponents = false;
			foreach (var component in receptItem.Recept.Components)
			{
				hasComponents = inventory.Count(component.Key) > 0;
				if(!hasComponents)
					break;
			}
			if (hasComponents)
			{
				inventory.Add(receptItem.Clone());
				break;
			}
		}
	}

    private void Create()
    {
        processTime = 0;

        // Adds a clone, so each crafted item is separate from the recipe's Result.
        inventory.Add(currentRecept.Result.Clone());
        InProcess = false;
    }

	public void AddRecept(ReceptItem recept)
	{
		// A recipe whose result type is already known is ignored.
		if (AwailbeRecepts.All(c => c.Result.ResourceType != recept.Recept.Result.ResourceType))
		{
			foreach (var component in recept.Recept.Components)
			{
				// A component gets its recipe learned first when no known recipe produces it, a
				// known recipe already lists the same type and amount, and loot holds a recipe for
				// it.
				if (AwailbeRecepts.All(r => r.Result.ResourceType != component.Key)
					&& AwailbeRecepts.Any(r => r.Components.Contains(component))
					&& BiomBuilder.ReceptLoot.Any(r => r.Recept.Result.ResourceType == component.Key))
				{
					AddRecept(BiomBuilder.ReceptLoot.First(r => r.Recept.Result.ResourceType == (component.Key)));
				    // Change can fire several times in one call, once per nested recipe and once
				    // per recipe added.
				    OnChange();
                }
			}

			AwailbeRecepts.Add(recept.Recept);
		    OnChange();
		}
	}

    protected virtual void OnChange()
    {
        var handler = Change;
        if (handler != null) handler(this, EventArgs.Empty);
    }
}

[System.Serializable]
public class Recept
{
	public bool IsNeedWorckBench = false;
	public SerializableDictionary<ResourceType, int> Components = new SerializableDictionary<ResourceType, int>();
	/// <summary>
	/// These attributes let XmlSerializer write and read Result as any of the listed subclasses.
	/// </summary>
	[XmlElement(typeof(InvenotryItem)), XmlElement(typeof(PapperDollItem)), XmlElement(typeof(BuidingItem)), XmlElement(typeof(MedicalItem)), XmlElement(typeof(ReceptItem)), XmlElement(typeof(FoodItem))]
	public InvenotryItem Result = new InvenotryItem();
	public float SpentTime = 0;

	public string Name
	{
		get { return Result.ResourceType.ToString(); }
	}
}
