/*
 * Reads a text file of email addresses line by line, lowercases each line, keeps those that
 * contain gmail, and writes them one per line to a second file at a fixed Windows drive path.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;


public class searchemail : MonoBehaviour
{
   public void Search(){
		int counter = 0; 

		// Read the file and display it line by line.
		string line;
		List<string> gmails = new List<string> ();
		using StreamReader file = new StreamReader (@"d:\email gmail.txt");     
		while((line = file.ReadLine()) != null)
		{
			Debug.Log(line);
			// Lowercasing first makes the match case-insensitive, and the lowercased line is what
			// gets written.
			line = line.ToLower ();
			if (line.Contains ("gmail")) {
				gmails.Add (line);
			}
			counter++;
		}
		using StreamWriter writer = new StreamWriter (@"d:\email gmail 2.txt");     

	
			foreach (string g in gmails) {
				writer.WriteLine (g);
			}


		// Closing the writer flushes the buffered lines to disk.
		writer.Close ();
		file.Close();
	}
}
