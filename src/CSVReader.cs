using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Reads a CSV text asset into one row per record, keyed by the header row's column names. A
/// quoted field may hold commas and line breaks, and a doubled quote inside it is one quote.
/// Blank lines are skipped; a row missing trailing fields has no key for those columns.
/// </summary>
public static class CSVReader {
	public static List<Dictionary<string, object>> Read(TextAsset data) {
		List<List<string>> records = Parse(data.text);
		List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();

		for(int r = 1; r < records.Count; r++) {
			Dictionary<string, object> row = new Dictionary<string, object>();
			for(int c = 0; c < records[0].Count && c < records[r].Count; c++) {
				row[records[0][c]] = records[r][c];
			}
			rows.Add(row);
		}

		return rows;
	}

	static List<List<string>> Parse(string text) {
		List<List<string>> records = new List<List<string>>();
		List<string> record = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;

		for(int i = 0; i < text.Length; i++) {
			char ch = text[i];
			if(quoted) {
				if(ch != '"') {
					field.Append(ch);
				}
				else if(i + 1 < text.Length && text[i + 1] == '"') {
					field.Append('"');
					i++;
				}
				else {
					quoted = false;
				}
			}
			else if(ch == '"') {
				quoted = true;
			}
			else if(ch == ',') {
				record.Add(field.ToString());
				field.Clear();
			}
			else if(ch == '\n' || ch == '\r') {
				// \r\n ends one record, not two.
				if(ch == '\r' && i + 1 < text.Length && text[i + 1] == '\n') {
					i++;
				}
				EndRecord(records, ref record, field);
			}
			else {
				field.Append(ch);
			}
		}
		EndRecord(records, ref record, field);

		return records;
	}

	static void EndRecord(List<List<string>> records, ref List<string> record, StringBuilder field) {
		record.Add(field.ToString());
		field.Clear();
		if(record.Count > 1 || record[0].Length > 0) {
			records.Add(record);
		}
		record = new List<string>();
	}
}
