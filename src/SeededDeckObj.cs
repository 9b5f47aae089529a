/*
 * Wraps one SeededDeck, which stays null until assigned.
 */
using UnityEngine;

public class SeededDeckObj {

	public SeededDeckObj() 
	{
	}

	public SeededDeck seededDeck { get; set; }
}
