/// <summary>
/// Adds nothing to ContainerSaveData: a saved transport keeps placement data and items exactly like
/// a container, but is held in its own SaveData list.
/// </summary>
public class TransportSaveData:ContainerSaveData
{
}
