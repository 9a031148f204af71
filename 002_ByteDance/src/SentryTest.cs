/*
 * Exercises the Sentry SDK. Every 100th Update adds a breadcrumb with the frame count. SendMessage
 * throws a DivideByZeroException for "exception" and captures a message for "message". For "event"
 * it captures a debug-level event. Any other string does nothing.
 */
using UnityEngine;
using System;
using Sentry;

public class SentryTest : MonoBehaviour
{
    private int _counter = 0;

    void Update()
    {
        _counter++;
        if ((_counter % 100) == 0)
        {
            SentrySdk.AddBreadcrumb("Frame number: " + _counter);
        }
    }

    private void SendMessage(string message)
    {
        if (message == "exception")
        {
            throw new DivideByZeroException();
        }
        if (message == "message")
        {
            SentrySdk.CaptureMessage("this is a message");
        }
        else if (message == "event")
        {
            var sentryEvent = new SentryEvent("Event message")
            {
                level = "debug"
            };
            
            SentrySdk.CaptureEvent(sentryEvent);
        }
    }
}
