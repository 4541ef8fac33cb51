/*
 * Routes game events through UniRx subjects: Publish sends each event first to a subject keyed by
 * its exact runtime type, then to a shared subject behind AllEvents. Per-type subjects are made on
 * first use by either EventsOfType or Publish, so subscribing and publishing may happen in either
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx;

public struct GBCameraEvent : IGameStreamEvent
{
    public enum EventType
    {
        Move,
        Shake
    }

    public class EventInfo
    {
        public Vector3 position;
        public string strength;
    }

    public EventType type;
    public EventInfo info;
}

public class GameStream
{
    public GameStream()
    {
        subject = new Subject<IGameStreamEvent>();
        subjects = new Dictionary<Type, Subject<IGameStreamEvent>>();
    }

    public IObservable<IGameStreamEvent> AllEvents()
    {
        return subject.AsObservable();
    }

    public IObservable<T> EventsOfType<T>()
    {
        if (!subjects.TryGetValue(typeof(T), out var s))
        {
            s = new Subject<IGameStreamEvent>();
            subjects.Add(typeof(T), s);
        }

        // Matching is by exact type: a subscription to an interface or base type receives nothing,
        // since Publish keys on e.GetType().
        return s.AsObservable().Cast<IGameStreamEvent, T>();        
    }

    public void Publish(IGameStreamEvent e)
    {
        if (!subjects.TryGetValue(e.GetType(), out var s))
        {
            s = new Subject<IGameStreamEvent>();
            subjects.Add(e.GetType(), s);
        }
        s.OnNext(e);
        subject.OnNext(e);
    }

    public void Dispose()
    {
        subject.OnCompleted();
        subject.Dispose();
    }

    private Subject<IGameStreamEvent> subject;
    private Dictionary<Type, Subject<IGameStreamEvent>> subjects;
}
