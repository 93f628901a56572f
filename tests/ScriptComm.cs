using System;
using System.Collections.Generic;
using gma.Mobile.Mines;

/// <summary>
/// An in-memory IGameComm standing for the other side: Receive hands out the other side's
/// messages in turn, each made when it is asked for; Send keeps what this side sent.
/// </summary>
class ScriptComm : IGameComm
{
    public readonly List<byte[]> Sent = new List<byte[]>();
    public readonly Queue<Func<byte[]>> Inbox = new Queue<Func<byte[]>>();

    public void Send(byte[] buffer)
    {
        Sent.Add(buffer);
    }

    public byte[] Receive()
    {
        if (Inbox.Count == 0)
            throw new InvalidOperationException("waited for a message that never comes");
        return Inbox.Dequeue()();
    }

    public void CancelReceive()
    {
    }
}
