/*
 * Declares the handler contract for receiving Unity log messages with their stack traces.
 */
using UnityEngine;

public abstract class BuglyCallback
{
	public abstract void OnApplicationLogCallbackHandler(string condition, string stackTrace, LogType type);
}
