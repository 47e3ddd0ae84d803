/*
 * Checks the three list parsers against small inline XML strings, each mapping repeated elements
 * to typed records read from hyphenated child elements. The tests fix the edge behaviour callers
 * see. Numbers and dates read the same under a comma-decimal culture. Malformed XML raises
 * XmlException and a missing required child raises NullReferenceException. A missing description
 * becomes an empty string. Matches are found at any depth in document order, and a document with
 * no matching elements gives an empty list.
 */
using System;
using System.Xml;
using DALVETRO.Integration.Basecamp;
using Xunit;

namespace Tests.DALVETRO
{
	public class BasecampXmlParserTests
	{
		[Fact]
		public void ParsesCompanies()
		{
			var companies = BasecampXmlParser.ParseCompanyList( "<companies><company><id>1</id><name>Acme</name></company><company><id>2</id><name>Globex</name></company></companies>" );
			Assert.Equal( 2, companies.Count );
			Assert.Equal( 1, companies[0].Id );
			Assert.Equal( "Acme", companies[0].Name );
			Assert.Equal( "Globex", companies[1].Name );
		}

		[Fact]
		public void ParsesPeople()
		{
			var people = BasecampXmlParser.ParsePersonList( "<people><person><id>7</id><user-name>jd</user-name><first-name>John</first-name><last-name>Doe</last-name><email-address>jd@example.com</email-address></person></people>" );
			var person = Assert.Single( people );
			Assert.Equal( 7, person.Id );
			Assert.Equal( "jd", person.Username );
			Assert.Equal( "John", person.FirstName );
			Assert.Equal( "Doe", person.LastName );
			Assert.Equal( "jd@example.com", person.Email );
		}

		[Fact]
		public void ParsesTimeEntries()
		{
			var entries = BasecampXmlParser.ParseTimeEntryList( "<time-entries><time-entry><id>3</id><project-id>4</project-id><person-id>5</person-id><date>2026-01-02</date><hours>6</hours><description>Work</description></time-entry></time-entries>" );
			var entry = Assert.Single( entries );
			Assert.Equal( 3, entry.Id );
			Assert.Equal( 4, entry.ProjectId );
			Assert.Equal( 5, entry.PersonId );
			Assert.Equal( new DateTime( 2026, 1, 2 ), entry.Date );
			Assert.Equal( 6m, entry.Hours );
			Assert.Equal( "Work", entry.Description );
		}

		[Fact]
		public void TimeEntriesParseTheSameUnderACommaDecimalCulture()
		{
			// The culture is saved here and restored in finally, so a failed assertion cannot
			// leave later tests running under de-DE.
			var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
			// In de-DE the dot is a group separator, so a culture-sensitive decimal parse would
			// read 1.5 as 15; expecting 1.5 shows hours are parsed independently of the current
			// culture.
			System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo( "de-DE" );
			try
			{
				var entry = Assert.Single( BasecampXmlParser.ParseTimeEntryList( "<time-entries><time-entry><id>3</id><project-id>4</project-id><person-id>5</person-id><date>2026-01-02</date><hours>1.5</hours></time-entry></time-entries>" ) );
				Assert.Equal( 1.5m, entry.Hours );
				Assert.Equal( new DateTime( 2026, 1, 2 ), entry.Date );
			}
			finally
			{
				System.Threading.Thread.CurrentThread.CurrentCulture = culture;
			}
		}

		[Fact]
		public void MalformedXmlThrows()
		{
			Assert.Throws<XmlException>( () => BasecampXmlParser.ParseCompanyList( "<companies><company>" ) );
		}

		[Fact]
		public void PersonWithMissingElementThrows()
		{
			// Only email-address is left out, and the parser surfaces its absence as a
			// NullReferenceException, not as a default value.
			Assert.Throws<NullReferenceException>( () => BasecampXmlParser.ParsePersonList( "<people><person><id>7</id><user-name>jd</user-name><first-name>John</first-name><last-name>Doe</last-name></person></people>" ) );
		}

		[Fact]
		public void TimeEntryWithoutDescriptionIsEmpty()
		{
			var entry = Assert.Single( BasecampXmlParser.ParseTimeEntryList( "<time-entries><time-entry><id>3</id><project-id>4</project-id><person-id>5</person-id><date>2026-01-02</date><hours>6</hours></time-entry></time-entries>" ) );
			Assert.Equal( "", entry.Description );
		}

		[Fact]
		public void NestedCompaniesAreFoundAtAnyDepth()
		{
			// The inner company is nested inside the outer one; ids 1 then 2 show a descendant
			// search in document order, with the outer record taking the id from its own child
			// rather than the nested one.
			var companies = BasecampXmlParser.ParseCompanyList( "<account><firm><company><id>1</id><name>Outer</name><company><id>2</id><name>Inner</name></company></company></firm></account>" );
			Assert.Equal( new[] { 1, 2 }, companies.ConvertAll( c => c.Id ).ToArray() );
		}

		[Fact]
		public void NoMatchGivesEmptyList()
		{
			// No element has the company name, so the result is an empty list rather than null or
			// an exception.
			Assert.Empty( BasecampXmlParser.ParseCompanyList( "<projects><project><id>1</id></project></projects>" ) );
		}
	}

}
