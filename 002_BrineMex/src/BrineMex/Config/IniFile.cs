/*
 * Parses an INI-style text file into a two-level dictionary, section name to parameter name to
 * value, reading the whole file once in the constructor. Lines are handled in order while a
 * current section is tracked, and each parameter line goes into the section opened last. Lines
 * starting with ';' and lines matching neither pattern are skipped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace BrineMex.Config {
	class IniFile {
		/// <summary>
		/// Enthält alle Sections und Parameter aus der Datei.
		/// </summary>
		public Dictionary<string, Dictionary<string, string>> Sections =
			new Dictionary<string, Dictionary<string, string>>();

		public string File { get; private set; }

		public IniFile(string iniFile) {
			File = iniFile;
			_ReadIniFile();
		}

		#region Datei einlesen

		private void _ReadIniFile() {
			// A header must start the line and hold at least one character in brackets, so "[]" or
			// an indented header is not a section; parameter names must start the line too.
			var rexSection = new Regex(@"^\[(?<section>.+)](;.*)?$");
			var rexParam = new Regex(@"^(?<parameterName>\w+)=(?<parameterValue>.*)(;.*)?$");

			using (var sr = new StreamReader(File)) {
				string line;
				var currentSectionName = "";
				var currentSection = new Dictionary<string, string>();
				// Parameters before the first header land in the empty-named section, which exists
				// even for an empty file.
				Sections.Add("", currentSection);
				while ((line = sr.ReadLine()) != null) {
					//ist die zeile eine kommentarzeile?
					if (!line.StartsWith(";")) {
						//- wenn section, dann die section suchen oder neu anlegen
						if (rexSection.Match(line).Success) {
							currentSectionName = rexSection.Match(line).Groups["section"].Value;
							// A repeated header reopens its earlier section, so both blocks merge.
							if (Sections.ContainsKey(currentSectionName)) {
								currentSection = Sections[currentSectionName];
							}
							else {
								currentSection = new Dictionary<string, string>();
								Sections.Add(currentSectionName, currentSection);
							}
						}
						//- wenn param
						else if (rexParam.Match(line).Success) {
							var result = rexParam.Match(line).Groups;
							var parameterName = result["parameterName"].Value;
							var parameterValue = result["parameterValue"].Value;
							// A repeated name overwrites, so the last value in the file wins.
							if (currentSection.ContainsKey(parameterName)) {
								currentSection[parameterName] = parameterValue;
							}
							else {
								currentSection.Add(parameterName, parameterValue);
							}
						}
					}
				}
			}
		}

		#endregion
	}
}
