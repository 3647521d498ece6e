/*
 * On every physics step, scans around the Tester transform for resources, drops, doors, factories,
 * containers and vehicles, and records what it finds in public fields and flags. The public
 * actions PickUp, Extract, OpenDoor, UseFactory and OpenContainer then act on whatever the last
 * scan found. They use the Inventory on this object and the Instrument found in children or set
 * through SetInstrument.
 */
using System;
using System.Linq;
using UnityEngine;

public class Gather : MonoBehaviour
{

	public LayerMask ResourceLayer;
	public LayerMask DropLayer;
	public LayerMask Transport;
	public LayerMask FactoryMask;
    public bool IsDropFound;

    public bool IsWorckBenchFound;

    
	public DropItem FoundetDropItem;
	public Transform Tester;

	public BaseResource[] Resource;
	private Instrument instrument;
	private Inventory inventory;
	public float SearchRadius;
	public bool FindResource;

    public bool IsFoundFactory;
	public Factory FoundetFactory;

    public bool IsFoundContainer;
	public Container FoundetContainer;

	public DriveController FoundetTransport;
	public bool IsTransportFound;

	public Gate foundetGate;
	public bool IsDoorFound;
	
	

	void Start()
	{
		// Without a separate Tester, the scans centre on this object.
		if (Tester == null)
			Tester = transform;
	    inventory = GetComponent<Inventory>();
		instrument = GetComponentInChildren<Instrument>();
	    
	}

	void FixedUpdate()
	{
		if (Tester)
		{
			CheckResource();
			CheckDrop();
			CheckDoor();
            CheckFactory();
		    CheckContainer();
			CheckTransport();
		}
	}

	private void CheckResource()
	{
		// Only the single collider OverlapCircle returns is used. Every BaseResource on it and its
		// parents is collected.
		var foundCollider = Physics2D.OverlapCircle(Tester.position, SearchRadius, ResourceLayer);
		if (foundCollider != null)
		{
			Resource = foundCollider.GetComponentsInParent<BaseResource>();
		    if (Resource.Count() > 0)
		    {
                FindResource = true;
		    }
		    else
		    {
		        FindResource = false;
		    }
		}
		else
		{
			Resource = null;
			FindResource = false;
		}
	}

    private void CheckFactory()
	{
		var foundCollider = Physics2D.OverlapCircle(Tester.position, SearchRadius, FactoryMask);
		if (foundCollider != null)
		{
			
			// Objects with a Builder count only once placed, while objects without a Builder
			// always count.
			if (!foundCollider.GetComponent<Builder>() || foundCollider.GetComponent<Builder>().isPlaced)
			{
			    // The tag is checked before the Factory lookup, so a workbench without a Factory
			    // still sets IsWorckBenchFound while IsFoundFactory stays false.
			    IsWorckBenchFound = foundCollider.tag == "WorckBench";
				FoundetFactory = foundCollider.GetComponent<Factory>();
			    if (!FoundetFactory)
			    {
			        IsFoundFactory = false;
			        return;
			    }
				IsFoundFactory = FoundetFactory is Factory;
				return;
			}
		}
		FoundetFactory = null;
		IsFoundFactory = false;
	    IsWorckBenchFound = false;
		
	}

	private void CheckTransport()
	{
		var foundCollider = Physics2D.OverlapCircle(Tester.position, SearchRadius, Transport);
		if (foundCollider != null)
		{
			FoundetTransport = foundCollider.GetComponent<DriveController>() ? foundCollider.GetComponent<DriveController>() :
							   foundCollider.GetComponentInParent<DriveController>();
			IsTransportFound = FoundetTransport is DriveController;
		}
		else
		{
			FoundetTransport = null;
			IsTransportFound = false;
		}
	}

    private void CheckContainer()
    {
        // Uses the same mask as the factory scan, so one object can be found as both factory and
        // container.
        var foundCollider = Physics2D.OverlapCircle(Tester.position, SearchRadius, FactoryMask);
        if (foundCollider != null)
        {
            if (!foundCollider.GetComponent<Builder>() || foundCollider.GetComponent<Builder>().isPlaced)
            {
                FoundetContainer = foundCollider.GetComponent<Container>();
                IsFoundContainer = FoundetContainer is Container;
                return;
            }
        }
        // Walking out of range closes the previously found container before it is forgotten.
        if (FoundetContainer)
        {
            FoundetContainer.Close();
        }
        FoundetContainer = null;
        IsFoundContainer = false;
    }

    public void OpenContainer()
    {
        if (IsFoundContainer)
        {
            FoundetContainer.Open(GetComponent<Inventory>());
        }
    }

    public void UseFactory()
    {
        if (IsFoundFactory)
        {
            FoundetFactory.Use();
        }
    }

	private void CheckDoor()
	{
		// Searches every layer within twice the radius and takes the first collider tagged "door".
		var castObj = Physics2D.OverlapCircleAll(Tester.position, SearchRadius * 2);
		var foundentDoor = castObj.FirstOrDefault(c => c.gameObject.tag == "door");
		if (foundentDoor != null)
		{
			IsDoorFound = true;
			foundetGate = foundentDoor.GetComponent<Gate>();
		}
		else
		{
			IsDoorFound = false;
			foundetGate = null;
		}
	}

	public void OpenDoor()
	{
		if (IsDoorFound)
			foundetGate.Open();
	}

	private void CheckDrop()
	{
		// Drops are searched within twice the radius.
		var foundCollider = Physics2D.OverlapCircle(Tester.position, SearchRadius*2, DropLayer);
		if (foundCollider != null)
		{
			FoundetDropItem = foundCollider.GetComponent<DropItem>();
			IsDropFound = true;
		}
		else
		{
			IsDropFound = false;
			FoundetDropItem = null;
		}
	}
	public void PickUp()
	{
		// Requires a drop from the last scan, since FoundetDropItem is dereferenced without a
		// check.
		inventory.Add(FoundetDropItem.Item);
		DestroyObject(FoundetDropItem.gameObject);
	}

	public void Extract(TimeSpan elapsedTime)
	{
		if (Resource == null || instrument == null) return;
		foreach (var baseResource in Resource)
		{
			// Every node found is worked with the same elapsed time, using the instrument's Power
			// for that node's resource type.
			var resource = baseResource.Extract(elapsedTime, instrument.Power[baseResource.ResourceType]);
			if (resource.Count > 0)
			{
				// Durability drops by one for each node that pays out in this call, not once per
				// call.
				instrument.Durability--;
				inventory.Drop(resource);
			}
		}
	}
	public void SetInstrument(Instrument instrument)
	{
		this.instrument = instrument;
	}


}
