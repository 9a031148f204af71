using System;
using UnityEngine;
// SKELETON (issue 6): members from the callers; behaviour still to be written.
public class UICenterOnChild : MonoBehaviour
{
    public event Action OnCenter;
    public int GetCurrentPageIndex() => 0;
    public void SetCurrentPageIndex(int index) { }
    public void ToLeft() { }
    public void ToRight() { }
}
