/*
 * Routes messages to handlers keyed first by a prefix string and then by an event, using three
 * tables: no-argument handlers by EVENT_TYPE, one-object handlers by EVENT_TYPE, and one-object
 * handlers by a string name. AddListener creates missing table entries on demand, and PostMessage
 * looks up both keys and invokes the combined delegate. When either key is absent, PostMessage
 * silently does nothing. RemoveListener detaches a single handler, while RemoveMethod drops an
 * entire event slot from both EVENT_TYPE tables. The component is found in the scene on first use
 * of Instance and cached.
 */
using NORTERIX;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace NORTERIX
{
public class MsgSystem : MonoBehaviour
{
    private static MsgSystem _instance;

    public static MsgSystem Instance
    {
        get
        {
            if (_instance == null)
            {
                // The scene search runs only while nothing is cached; after the first successful
                // lookup every call returns the stored instance.
                _instance = GameObject.FindObjectOfType<MsgSystem>().GetComponent<MsgSystem>();
            }
            return _instance;
        }
    }

    public MsgSystem()
    {
    }

    /// <summary>
    /// The outer key is the prefix and the inner key the event; each value is one multicast
    /// delegate holding every handler registered for that pair.
    /// </summary>
    private Dictionary<string, Dictionary<EVENT_TYPE, MsgArg0>> msgArg0Dic = new Dictionary<string, Dictionary<EVENT_TYPE, MsgArg0>>();
    private Dictionary<string, Dictionary<EVENT_TYPE, MsgArg1>> msgArg1Dic = new Dictionary<string, Dictionary<EVENT_TYPE, MsgArg1>>();

    /// <summary>
    /// Same prefix layout as the tables above, but events are named by free-form strings instead of
    /// EVENT_TYPE.
    /// </summary>
    private Dictionary<string, Dictionary<string, MsgArg2>> msgArg2Dic = new Dictionary<string, Dictionary<string, MsgArg2>>();

    public void AddListener(string prefix, EVENT_TYPE methodName, MsgArg0 func)
    {
        if (!msgArg0Dic.ContainsKey(prefix))
        {
            msgArg0Dic[prefix] = new Dictionary<EVENT_TYPE, MsgArg0>();
        }
        if (!msgArg0Dic[prefix].ContainsKey(methodName))
        {
            // Seeding with an empty delegate keeps the slot non-null, so the GetInvocationList
            // call below and the invocation in PostMessage never see null, even after
            // RemoveListener takes out the last real handler.
            msgArg0Dic[prefix].Add(methodName, delegate
            {
            });
        }
        // Delegate equality matches the same method on the same target, so registering a handler
        // twice keeps one copy: adding A and then A again yields [empty, A].
        if (!msgArg0Dic[prefix][methodName].GetInvocationList().Contains(func))
        {
            msgArg0Dic[prefix][methodName] += func;
        }
    }

    public void AddListener(string prefix, EVENT_TYPE methodName, MsgArg1 func)
    {
        if (!msgArg1Dic.ContainsKey(prefix))
        {
            msgArg1Dic[prefix] = new Dictionary<EVENT_TYPE, MsgArg1>();
        }
        if (!msgArg1Dic[prefix].ContainsKey(methodName))
        {
            msgArg1Dic[prefix].Add(methodName, delegate
            {
            });
        }
        if (!msgArg1Dic[prefix][methodName].GetInvocationList().Contains(func))
        {
            msgArg1Dic[prefix][methodName] += func;
        }
    }

    public void AddListener(string prefix, string methodName, MsgArg2 func)
    {
        if (!msgArg2Dic.ContainsKey(prefix))
        {
            msgArg2Dic[prefix] = new Dictionary<string, MsgArg2>();
        }
        if (!msgArg2Dic[prefix].ContainsKey(methodName))
        {
            msgArg2Dic[prefix].Add(methodName, delegate
            {
            });
        }
        if (!msgArg2Dic[prefix][methodName].GetInvocationList().Contains(func))
        {
            msgArg2Dic[prefix][methodName] += func;
        }
    }

    public void RemoveListener(string prefix, EVENT_TYPE methodName, MsgArg0 func)
    {
        if (!msgArg0Dic.ContainsKey(prefix))
        {
            return;
        }
        if (msgArg0Dic[prefix].ContainsKey(methodName))
        {
            if (msgArg0Dic[prefix][methodName].GetInvocationList().Contains(func))
            {
                msgArg0Dic[prefix][methodName] -= func;
            }
        }
    }

    public void RemoveListener(string prefix, EVENT_TYPE methodName, MsgArg1 func)
    {
        if (!msgArg1Dic.ContainsKey(prefix))
        {
            return;
        }
        if (msgArg1Dic[prefix].ContainsKey(methodName))
        {
            if (msgArg1Dic[prefix][methodName].GetInvocationList().Contains(func))
            {
                msgArg1Dic[prefix][methodName] -= func;
            }
        }
    }

    public void RemoveMethod(string prefix, EVENT_TYPE methodName)
    {
        if (msgArg0Dic.ContainsKey(prefix))
        {
            // Drops the whole slot, empty seed included, so posts for this pair do nothing until
            // AddListener creates it again; string-keyed handlers are not touched.
            msgArg0Dic[prefix].Remove(methodName);
        }
        if (msgArg1Dic.ContainsKey(prefix))
        {
            msgArg1Dic[prefix].Remove(methodName);
        }
    }

    public void PostMessage(string prefix, EVENT_TYPE methodName)
    {
        if (!msgArg0Dic.ContainsKey(prefix))
        {
            return;
        }
        if (msgArg0Dic[prefix].ContainsKey(methodName))
        {
            // Handlers run in registration order after the empty seed; if one throws, the ones
            // after it are skipped.
            msgArg0Dic[prefix][methodName]();
        }
    }

    public void PostMessage(string prefix, EVENT_TYPE methodName, object obj)
    {
        if (!msgArg1Dic.ContainsKey(prefix))
        {
            return;
        }
        if (msgArg1Dic[prefix].ContainsKey(methodName))
        {
            msgArg1Dic[prefix][methodName](obj);
        }
    }

    public void PostMessage(string prefix, string methodName, object obj)
    {
        if (!msgArg2Dic.ContainsKey(prefix))
        {
            return;
        }
        if (msgArg2Dic[prefix].ContainsKey(methodName))
        {
            msgArg2Dic[prefix][methodName](obj);
        }
    }
}
}
