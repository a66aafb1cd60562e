/// <summary>
/// A callback type that receives a list of InOut entries as an array.
/// </summary>
public delegate void InOutDelegate(InOut[] list);
