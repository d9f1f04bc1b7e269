/*
 * Checks the Redmine client against a live server whose address, credentials, project and user id
 * come from environment variables. Each test first makes a call that succeeds and then one that
 * fails on the same client object, so the asserts show that a failure resets what the earlier
 * success left behind.
 */
using System;
using CalneRen_RedMine_Interface;
using Xunit;

namespace Tests.CalneRen
{
    // Error paths of the Redmine client against the server that scripts/redmine.sh starts
    // (settings from scripts/redmine.env).
    public class RedMineInterfaceTests
    {
        private static string Env(string name) => Environment.GetEnvironmentVariable(name);

        [Fact]
        public void LogIn_with_a_wrong_password_is_not_authenticated()
        {
            RedMine_Interface gestore = new RedMine_Interface();
            gestore.LogIn(Env("REDMINE_USER"), Env("REDMINE_PASSWORD"), Env("REDMINE_TICKET_ADDRESS"));
            Assert.True(gestore.Authenticated);

            // The object is reused on purpose: Authenticated was set true by the first login, so
            // this assert shows that a refused password clears it.
            gestore.LogIn(Env("REDMINE_USER"), Env("REDMINE_PASSWORD") + "x", Env("REDMINE_TICKET_ADDRESS"));
            Assert.False(gestore.Authenticated);
        }

        [Fact]
        public void CreateIssue_refused_by_the_server_leaves_TicketCreato_empty()
        {
            RedMine_Interface gestore = new RedMine_Interface();
            Issue issue = new Issue
            {
                ProjectIntId = int.Parse(Env("REDMINE_PROJECT_ID")),
                TrackerId = 1,
                StatusId = 1,
                PriorityId = 4,
                AssignedTo = int.Parse(Env("REDMINE_USER_ID")),
                Subject = "RedMineInterfaceTests",
                Description = "ticket di prova"
            };
            gestore.CreateIssue(issue, Env("REDMINE_TICKET_ADDRESS"), Env("REDMINE_USER"), Env("REDMINE_PASSWORD"), Env("REDMINE_ATTACHMENT_ADDRESS"));
            // TicketCreato holds the new issue's number as text, so a successful int parse shows
            // the first call created a ticket.
            Assert.True(int.TryParse(gestore.TicketCreato, out _));

            // A subject is required: the server answers 422 and no number is left from the previous ticket.
            issue.Subject = "";
            gestore.CreateIssue(issue, Env("REDMINE_TICKET_ADDRESS"), Env("REDMINE_USER"), Env("REDMINE_PASSWORD"), Env("REDMINE_ATTACHMENT_ADDRESS"));
            Assert.Equal("", gestore.TicketCreato);
        }
    }
}
