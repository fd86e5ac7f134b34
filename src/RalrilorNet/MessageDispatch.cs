/*
 * Sends UIMessage notifications between the scripts: listeners register by message id and every
 * post calls that id's listeners at once, in the order they were added.
 */
using System;
using System.Collections.Generic;

namespace RalrilorNet
{
    public class MessageDispatch
    {
        private static MessageDispatch instance;

        private Dictionary<int, List<Action<NotifyEvent>>> listeners = new Dictionary<int, List<Action<NotifyEvent>>>();

        public static MessageDispatch GetInstance()
        {
            if (instance == null)
            {
                instance = new MessageDispatch();
            }
            return instance;
        }

        public void AddMsgListener(int id, Action<NotifyEvent> handler)
        {
            if (!listeners.ContainsKey(id))
            {
                listeners.Add(id, new List<Action<NotifyEvent>>());
            }
            listeners[id].Add(handler);
        }

        public void RemoveNormalMsgListener(int id, Action<NotifyEvent> handler)
        {
            if (listeners.ContainsKey(id))
            {
                listeners[id].Remove(handler);
            }
        }

        public void PostMsgNotification(NotifyEvent evt)
        {
            if (!listeners.ContainsKey(evt.id))
            {
                return;
            }
            // Handlers add and remove listeners while a post runs, so the post walks a copy.
            foreach (Action<NotifyEvent> handler in listeners[evt.id].ToArray())
            {
                handler(evt);
            }
        }
    }
}
