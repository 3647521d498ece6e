/*
 * Models a harvestable node with a stock of up to MaxCount units. Callers drain it through
 * Extract, and Update refills it by one unit each time the restore interval passes. Extract adds
 * up the time handed in by the caller and pays out only once that total passes the extraction
 * interval. The item it pays out is built by the overridable GetResource. ResourceBundle is the
 * plain type-and-count pair that inventory items build on.
 */
using UnityEngine;
using System;


public class BaseResource : MonoBehaviour
{
    public ResourceType ResourceType;
    public int MaxCount;
    /// <summary>
    /// A negative value means unset, and Start then fills the stock to MaxCount. A non-negative
    /// value set before Start is kept.
    /// </summary>
    public int _count = -1;
    public int SecondsToExtraction = 5; //seconds
    public int SecondsToRestore = 5; //seconds

    TimeSpan _timeToExtract = TimeSpan.FromSeconds(5);
    TimeSpan _extractionTime = TimeSpan.FromSeconds(1);

    /// <summary>
    /// Starts at 10 seconds, above the default 5-second restore interval, so the first missing unit
    /// returns on the first Update that finds the stock below MaxCount.
    /// </summary>
    TimeSpan _restoreTime = TimeSpan.FromSeconds(10);
    TimeSpan _timeToRestore = new TimeSpan();

    void Start()
    {
        if (_count < 0) _count = MaxCount;
        _timeToExtract = TimeSpan.FromSeconds(SecondsToExtraction);
        _timeToRestore = TimeSpan.FromSeconds(SecondsToRestore);
    }

    void Update()
    {
        // A restore interval of zero turns refilling off entirely.
        if (_timeToRestore != TimeSpan.Zero && _count < MaxCount)
        {
            RestoreResource(Time.deltaTime);
        }
    }

    private void RestoreResource(float deltaTime)
    {
        _restoreTime += TimeSpan.FromSeconds(deltaTime);
        if (_restoreTime > _timeToRestore)
        {
            _count++;
            _restoreTime = TimeSpan.Zero;
        }
    }

    public InvenotryItem Extract(TimeSpan timeSpan, int power)
    {
        if (_count < 1)
        {
            return new InvenotryItem()
                   {
                            ResourceType = ResourceType,
                            Count = 0
                    };
        }

        // Elapsed time carries over between calls until a payout resets it, so many short calls
        // add up to one extraction.
        _extractionTime += timeSpan;
        if (_extractionTime > _timeToExtract)
        {
            _extractionTime = TimeSpan.Zero;
            // Pays out the smaller of power and the stock: power 3 with 2 units left yields 2 and
            // empties the node.
            var count = power > _count ? _count : power;
            var resourceBundle = GetResource(count);
            _count -= count;
            return resourceBundle;
        }
        return new InvenotryItem()
               {
                       ResourceType = ResourceType,
                       Count = 0
               };
    }

    protected virtual InvenotryItem GetResource(int resourceCount)
    {
        return new InvenotryItem() {MaxCount = 30,ResourceType = ResourceType, Count = resourceCount};
    }
}


public class ResourceBundle
{
    public ResourceType ResourceType;
    public int Count;
}
