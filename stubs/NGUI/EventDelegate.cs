// Stand-in for the NGUI widget library: the parameterless callback type its events use.
public class EventDelegate
{
    public delegate void Callback();
}
