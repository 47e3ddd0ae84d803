/*
 * Reads companies.xml, people.xml and time-entries.xml from the program's base directory and hands
 * each file's text to the matching BasecampXmlParser list method. It prints one line per item
 * returned, then prints three settings of a newly constructed CsvReaderOptions.
 */
using System;
using System.IO;
using DALVETRO.FileHelpers.Csv;
using DALVETRO.Integration.Basecamp;

namespace DALVETRO.Example
{
	/// <summary>
	/// Parses the XML files shipped beside it and prints what came back.
	/// </summary>
	public static class Program
	{
		public static void Main()
		{
			var folder = AppDomain.CurrentDomain.BaseDirectory;
			// File.ReadAllText throws FileNotFoundException if a file is not beside the program,
			// which ends the run before any later file is read.
			foreach( var company in BasecampXmlParser.ParseCompanyList( File.ReadAllText( Path.Combine( folder, "companies.xml" ) ) ) )
				Console.WriteLine( "Company {0}: {1}", company.Id, company.Name );
			foreach( var person in BasecampXmlParser.ParsePersonList( File.ReadAllText( Path.Combine( folder, "people.xml" ) ) ) )
				Console.WriteLine( "Person {0}: {1} ({2} {3}, {4})", person.Id, person.Username, person.FirstName, person.LastName, person.Email );
			foreach( var entry in BasecampXmlParser.ParseTimeEntryList( File.ReadAllText( Path.Combine( folder, "time-entries.xml" ) ) ) )
				Console.WriteLine( "Time entry {0}: project {1}, person {2}, {3:yyyy-MM-dd}, {4} h, \"{5}\"", entry.Id, entry.ProjectId, entry.PersonId, entry.Date, entry.Hours, entry.Description );
			var options = new CsvReaderOptions();
			Console.WriteLine( "CsvReaderOptions: HasHeaderRecord={0}, PropertyBindingFlags={1}, Strict={2}", options.HasHeaderRecord, options.PropertyBindingFlags, options.Strict );
		}
	}

}
