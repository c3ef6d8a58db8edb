/*
 * Pairs a string with an E_RECORD tag; both fields are public.
 */
using UnityEngine;

public class CRecord {

	public string str;
	public E_RECORD type;
	
	public CRecord( E_RECORD _type, string _str ){
		type = _type;
		str = _str;
	}
}
