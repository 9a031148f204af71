using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The back key. Each open dialog's close button pushes its click here while it is enabled
/// (NomalBlackComponent) and pops it when it goes; the back key runs the top one, so it closes the
/// dialog opened last. With none left it opens the exit dialog.
/// </summary>
public class BlackManager : MonoBehaviour
{
    public GameObject ExitDialog;

    private static BlackManager _instance;
    public static BlackManager Instance => _instance;

    private readonly Stack<Action> _actions = new Stack<Action>();

    private void Awake()
    {
        _instance = this;
    }

    public void Push(Action action)
    {
        _actions.Push(action);
    }

    public void Pop()
    {
        _actions.Pop();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (_actions.Count > 0)
            {
                _actions.Peek()();
            }
            else
            {
                Instantiate(ExitDialog, transform);
            }
        }
    }
}
