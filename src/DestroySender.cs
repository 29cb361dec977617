/*
 * Lets other code register callbacks that each receive this GameObject when it is destroyed,
 * called in the order they were added.
 */
using System.Collections.Generic;
using UnityEngine;

public class DestroySender : MonoBehaviour
{
	public delegate void	callbackOnDestroy( GameObject destroyObj );
    List< callbackOnDestroy > callers = new List<callbackOnDestroy>();
	
	void Start()
	{
		
	}
	
	void Update()
	{
		
	}
	
	void OnDestroy()
	{
		foreach( callbackOnDestroy foo in callers )
		{
			foo( gameObject );
		}
	}
	
	public void AddCaller( callbackOnDestroy sendBox )
	{
		callers.Add( sendBox );
	}
	
	public void RemoveCaller( callbackOnDestroy sendBox )
	{
		callers.Remove( sendBox );
	}
};
