using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace DALVETRO.Integration.Basecamp
{
	/// <summary>
	/// Methods for parsing though entities from XML produced by the API
	/// </summary>
	public static class BasecampXmlParser
	{

		/// <summary>
		/// Extracts the identities and names of all companies in an XML document.
		/// </summary>
		/// <param name="xml"></param>
		/// <returns></returns>
		public static List<Company> ParseCompanyList( string xml )
		{

			// Malformed XML throws XmlException here; a non-numeric id throws FormatException once
			// ToList runs the selector.
			var xmlRoot = XDocument.Parse( xml );
			var companiesSelectFunc = new Func<XElement, Company>( c => 
				new Company(){
					Id                = Convert.ToInt32( c.Element( "id" ).Value ),
					Name              = c.Element( "name" ).Value,
		    });
			// Descendants matches "company" elements at any depth, so nested company elements are
			// returned too; no match gives an empty list.
			var companies = xmlRoot.Descendants( "company" ).Select( companiesSelectFunc );
			return companies.ToList();

		}

		/// <summary>
		/// Extracts the identities and names of all people in an XML document.
		/// </summary>
		/// <param name="xml"></param>
		/// <returns></returns>
		public static List<Person> ParsePersonList( string xml )
		{

			var xmlRoot = XDocument.Parse( xml );
			var selectFunc = new Func<XElement, Person>( c => 
				new Person(){
					Id                = Convert.ToInt32( c.Element( "id" ).Value ),
					Username          = c.Element( "user-name").Value,
					FirstName         = c.Element( "first-name" ).Value,
					LastName          = c.Element( "last-name" ).Value,
					Email             = c.Element( "email-address" ).Value
		    });
			// Every person field element must be present, or reading .Value throws.
			var people = xmlRoot.Descendants( "person" ).Select( selectFunc );
			return people.ToList();

		}

		/// <summary>
		/// Extracts all time entries in an XML document.
		/// </summary>
		/// <param name="xml"></param>
		/// <returns></returns>
		public static List<TimeEntry> ParseTimeEntryList( string xml )
		{

			// Only "description" may be absent and falls back to an empty string; a missing id,
			// project-id, person-id, date or hours element throws NullReferenceException on
			// .Value.
			var xmlRoot = XDocument.Parse( xml );
			var selectFunc = new Func<XElement, TimeEntry>( c => 
				new TimeEntry(){
					Id                = Convert.ToInt32( c.Element( "id" ).Value ),
					ProjectId		  = Convert.ToInt32( c.Element( "project-id" ).Value ),
					PersonId		  = Convert.ToInt32( c.Element( "person-id" ).Value ),
					Date              = DateTime.Parse( c.Element( "date" ).Value, CultureInfo.InvariantCulture ),
					Hours 						= decimal.Parse( c.Element( "hours" ).Value, CultureInfo.InvariantCulture ),
					Description       = c.Element( "description" ) != null ? c.Element( "description" ).Value : ""
		    });
			// DateTime.Parse and decimal.Parse use the invariant culture, so a date or hours value
			// such as "1.5" parses the same under any thread culture.
			var timeEntries = xmlRoot.Descendants( "time-entry" ).Select( selectFunc );
			return timeEntries.ToList();

		}
	}

}
