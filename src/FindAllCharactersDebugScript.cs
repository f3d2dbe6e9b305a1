/*
 * Run from the component's context menu, it reads a text asset and builds a list of distinct
 * characters in order of first appearance. It also tracks every repeated character and logs the
 * result.
 */
using UnityEngine;
using System.Collections.Generic;
public class FindAllCharactersDebugScript : MonoBehaviour
{
	public TextAsset text;
	public List<char> symbols;
	// Use this for initialization
	void Start ()
	{
	
	}
	

	[ContextMenu ("Execute")]
	public void findAllCharacters()
	{
		string t = text.text;

		symbols = new List<char> ();

		Debug.Log ("Text length "+t.Length);
		// t[0] throws if the asset is empty.
		Debug.Log ("First "+t[0]+"| last "+t[t.Length-1]+ true);

		int count = t.Length;
		List<TestInfoOfSymbols> testInfo = new List<TestInfoOfSymbols>();

		for(int i=0; i<count; i++)
		{
			// A character's first sighting goes into symbols and is not counted, so each count
			// equals occurrences minus one; for "aab" the output is symbols "ab" and a:1.
			if(symbols.Contains(t[i]))
			{
				int ind=findTestInfo(testInfo,t[i]);
				if(ind==-1)
				{
					TestInfoOfSymbols testI = new TestInfoOfSymbols();
						testI.symbol = t[i];
						testI.count =1;
						testInfo.Add (testI);
				}
				else
				{
					testInfo[ind].count++;
				}
			}
			else
			{
				symbols.Add (t[i]);
			}
		}

		Debug.Log ("Finish Execution. Start length "+count +" finish length "+symbols.Count);

		int countSymbols = symbols.Count;

		string str = string.Empty;
		for(int i=0; i<countSymbols; i++)
		{
			str+=symbols[i];
		}

		Debug.Log ("|"+str+"|");

		Debug.Log (string.Empty);

		countSymbols = testInfo.Count;
		for(int i=0; i<countSymbols; i++)
		{
			Debug.Log ("Symbol "+testInfo [i].symbol+": "+testInfo [i].count);
		}
	}
	
	/// <summary>
	/// Linear search that returns the entry's index, or -1 when the character has no entry yet.
	/// </summary>
	public int findTestInfo(List<TestInfoOfSymbols> list, char chr)
	{
		int count = list.Count;
		for(int i=0; i<count; i++)
		{
			if(list[i].symbol==chr)
			{
				return i;
			}
		}

		return -1;
	}

	// Update is called once per frame
	void Update ()
	{
	
	}
}
public class TestInfoOfSymbols
{
	public char symbol;
	public int count;
}
