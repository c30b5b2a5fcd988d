/*
 * Reads free text such as "1 hour 30 mins" or "10 minutes before" into a TimeSpan for snoozing.
 * TimeParser holds a list of units, each a TimeParserToken with a name and comma-separated
 * spellings. The list comes from the file named by FileName when that file exists, or else from
 * built-in defaults, and GuardTokens must run before it is read. Parse adds one span for each unit
 * found in the text, and GetSnoozeTime turns the result into the wait before the reminder shows
 * again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace ELLARIO.Reminder
{
	class TimeParser
	{
		List<TimeParserToken> tokens = null;
		
		public string FileName
		{
			get
			{
				return _filename;
			}
			set
			{
				_filename = value;
			}
		}
		private string _filename;

		/// <summary>
		/// Loads the units once; later calls keep the list already built.
		/// </summary>
		void GuardTokens()
		{
			if(this.tokens != null)
				return;
			if(File.Exists(FileName))
			{
				string text = ReadFile();
				if(string.IsNullOrEmpty(text)==false)
					ParseTokens(text);
			}
			else
				SetDefaultTokens();
		}
		void SetDefaultTokens()
		{
			this.tokens = new List<TimeParserToken>();
			this.tokens.Add(new TimeParserToken("seconds", "seconds,second,secs,sec"));
			this.tokens.Add(new TimeParserToken("minutes", "minutes,minute,mins,min"));
			this.tokens.Add(new TimeParserToken("hours", "hours,hour,hrs,hr"));
			this.tokens.Add(new TimeParserToken("days", "days,day"));
			this.tokens.Add(new TimeParserToken("weeks", "weeks,week,wks,wk"));
		}

		public string ReadFile()
		{
			string result = "";
			if(!File.Exists(FileName))
				return null;
			using (TextReader file = new StreamReader(FileName))
			{
				result = file.ReadToEnd();
			}
			return result;
		}

		/// <summary>
		/// Appends to any existing list; each line has the form name;spellings, the same form
		/// GetString writes.
		/// </summary>
		public void ParseTokens(string text)
		{
			if(tokens == null)
				tokens = new List<TimeParserToken>();
			string[] lines = StringSplitter.SplitLines(text);
			TimeParserToken token;
			foreach(string line in lines)
			{
				token = null;
				if(TimeParserToken.TryParse(line, out token))
				{
					tokens.Add(token);
				}
			}
		}

		public static TimeSpan Parse(string text)
		{
			TimeSpan result = new TimeSpan();
			// A fresh parser has no FileName, and File.Exists returns false for null, so the
			// default units are used.
			TimeParser tp = new TimeParser();
			tp.GuardTokens();
			foreach(TimeParserToken token in tp.tokens)
			{
				foreach(string identifier in StringSplitter.Split(token.Identifiers, ","))
				{
					// Each unit takes the number written just before it; a unit without one is skipped,
					// and a unit ends its word, so "min" is not found inside "minimum".
					string regText = string.Format(@"(?<value>\d+)\s*(?<identifier>{0})\b", identifier);
					// Spellings are tried in list order and the first match per unit wins: "1 hour
					// 30 mins" gives 1 hour plus 30 minutes, and a second amount in the same unit
					// is not added.
					Match m = Regex.Match(text, regText, RegexOptions.IgnoreCase);
					if(m.Success)
					{
						int value = int.Parse(m.Groups["value"].Value);
						result += token.GetTimeSpan(value);
						break;
					}
				}
			}
            return result;
		}
		public static TimeSpan GetSnoozeTime(string text, DateTime eventStart)
		{
			DateTime now = DateTime.Now;
            TimeSpan result = eventStart.Subtract(now);
			TimeSpan parsedTime = TimeParser.Parse(text);
			// "before" counts back from the start: with 30 minutes to go, "10 minutes before"
			// gives 20 minutes; if the event has already started, the wait is 10 seconds.
			if(text.ToLower().Contains("before"))
			{
				if(eventStart < now)
					result = new TimeSpan(0, 0, 10);
				else
					result = result - parsedTime;
			}
			else
			{
				// Otherwise the parsed span is the wait itself, and text with no known unit yields
				// zero.
				result = parsedTime;
			}
			return result;
		}
		
	}
	class TimeParserToken
	{
		public string Name;
		public string Identifiers;

		public TimeParserToken(string name, string identifiers)
		{
			this.Name = name;
			this.Identifiers = identifiers;
		}

		/// <summary>
		/// Reads name;spellings and trims both parts; with fewer than two fields, both stay null.
		/// </summary>
		public TimeParserToken(string tokenLine)
		{
			string[] properties = StringSplitter.Split(tokenLine, ";");
			if(properties.Length < 2)
				return;
			this.Name = properties[0].Trim();
			this.Identifiers = properties[1].Trim();
		}

		public string GetString()
		{
			return string.Format("{0};{1}\r\n", Name, Identifiers);
		}

		public TimeSpan GetTimeSpan(int value)
		{
			int seconds = 0;
			int minutes = 0;
			int hours = 0;
			int days = 0;
			// An unknown name leaves every part at zero and gives an empty span; weeks are stored
			// as 7 days each.
			switch(Name.ToLower())
			{
				case "seconds":
					seconds = value;
					break;
				case "minutes":
					minutes = value;
					break;
				case "hours":
					hours = value;
					break;
				case "days":
					days = value;
					break;
				case "weeks":
					days = value * 7;
					break;
			}
            return new TimeSpan(days, hours, minutes, seconds);
		}

		/// <summary>
		/// Returns false only when the constructor throws, as with a null line; otherwise it
		/// returns the token even if its fields stayed null.
		/// </summary>
		public static bool TryParse(string tokenLine, out TimeParserToken token)
		{
			token = null;
			try
			{
				token = new TimeParserToken(tokenLine);
				if(token != null)
					return true;
			}
			catch
			{
			}
			return false;
		}
		public static TimeParserToken Parse(string tokenLine)
		{
			return new TimeParserToken(tokenLine);
		}
		
	}

}
