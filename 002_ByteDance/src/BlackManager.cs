using System;
// SKELETON (issue 6): members from the callers; behaviour still to be written.
public class BlackManager
{
    private static BlackManager _instance;
    public static BlackManager Instance => _instance ?? (_instance = new BlackManager());
    public void Push(Action action) { }
    public void Pop() { }
}
