/*
 * Reads the conditions and operations written in the scenes over the Interpreter's data.
 * Terms: S[n] switch, V[n] variable, SS[n] self switch n of the event on the active scene, or an
 * integer. Conditions are comparisons (== != < > <= >=) joined by &&, operations are assignments
 * (= += -=) separated by ;.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine.SceneManagement;

public static class Evaluator {

	/// <summary>
	/// At most nine digits keep int.Parse in range (999999999 is below int.MaxValue); a term is
	/// S[n], SS[n], V[n] or a bare integer, with spaces allowed around it.
	/// </summary>
	private static readonly Regex Term = new Regex(@"^\s*(?:(SS|S|V)\[\s*(\d{1,9})\s*\]|(-?\d{1,9}))\s*$");
	/// <summary>
	/// The left side is lazy so the first operator wins, and two-character operators come first, so
	/// 'V[2] &lt;= 3' splits at '&lt;=' and not at '&lt;'.
	/// </summary>
	private static readonly Regex Comparison = new Regex(@"^(.+?)(==|!=|<=|>=|<|>)(.+)$");
	/// <summary>
	/// Only S, SS and V terms can be assigned; the right side is any term.
	/// </summary>
	private static readonly Regex Assignment = new Regex(@"^\s*(SS|S|V)\[\s*(\d{1,9})\s*\]\s*(\+=|-=|=)(.+)$");

	public static bool EvalConditions(string conditions, int eventId){
		if(conditions == null || conditions.Trim().Length == 0){
			return true;
		}
		bool holds = true;
		// Conditions split only on &&, with no || or parentheses; every part is evaluated, so a
		// malformed part throws even after a false one. 'S[1] == 0 && V[2] > 3' with S[1] at 0 and
		// V[2] at 5 holds.
		foreach(string condition in conditions.Split(new string[] {"&&"}, StringSplitOptions.None)){
			Match match = Comparison.Match(condition);
			if(!match.Success){
				throw new ArgumentException("Malformed condition: " + condition, "conditions");
			}
			int left = Value(match.Groups[1].Value, eventId);
			int right = Value(match.Groups[3].Value, eventId);
			bool result;
			switch(match.Groups[2].Value){
			case "==": result = left == right; break;
			case "!=": result = left != right; break;
			case "<": result = left < right; break;
			case ">": result = left > right; break;
			case "<=": result = left <= right; break;
			// Only >= is left for the default case, since the pattern admits no other operator.
			default: result = left >= right; break;
			}
			holds = holds && result;
		}
		return holds;
	}

	public static void EvalOperation(string operations, int eventId = 0){
		if(string.IsNullOrEmpty(operations)){
			return;
		}
		// Blank pieces are skipped, so a trailing ; is allowed; operations apply left to right,
		// each seeing those before it.
		foreach(string operation in operations.Split(';')){
			if(operation.Trim().Length == 0){
				continue;
			}
			Match match = Assignment.Match(operation);
			if(!match.Success){
				throw new ArgumentException("Malformed operation: " + operation, "operations");
			}
			string kind = match.Groups[1].Value;
			int key = int.Parse(match.Groups[2].Value);
			// The right side is read before the target: with V[1] at 3, 'V[1] += 5' stores 8 and
			// 'V[1] -= V[1]' stores 0.
			int value = Value(match.Groups[4].Value, eventId);
			if(match.Groups[3].Value == "+="){
				value = Get(kind, key, eventId) + value;
			}else if(match.Groups[3].Value == "-="){
				value = Get(kind, key, eventId) - value;
			}
			Set(kind, key, eventId, value);
		}
	}

	private static int Value(string term, int eventId){
		Match match = Term.Match(term);
		if(!match.Success){
			throw new ArgumentException("Malformed term: " + term, "term");
		}
		if(match.Groups[3].Success){
			return int.Parse(match.Groups[3].Value);
		}
		return Get(match.Groups[1].Value, int.Parse(match.Groups[2].Value), eventId);
	}

	private static int MapID{
		// Self switches are keyed by the active scene's build index, which SceneManager here
		// counts from the order scenes were first loaded.
		get{ return SceneManager.GetActiveScene().buildIndex; }
	}

	private static int Get(string kind, int key, int eventId){
		Interpreter interpreter = Interpreter.Instance;
		switch(kind){
		case "S": return interpreter.GetSwitch(key);
		case "V": return interpreter.GetVariable(key);
		// The default case is SS, the only other kind the patterns let through.
		default: return interpreter.GetSelfSwitch(key, MapID, eventId);
		}
	}

	private static void Set(string kind, int key, int eventId, int value){
		Interpreter interpreter = Interpreter.Instance;
		switch(kind){
		case "S": interpreter.SetSwitch(key, value); break;
		case "V": interpreter.SetVariable(key, value); break;
		default: interpreter.SetSelfSwitch(key, MapID, eventId, value); break;
		}
	}
}
