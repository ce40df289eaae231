namespace DnaTiling
{
    // fixed XHTML pieces of the tile and glue report
    internal static class HtmlTemplates
    {
        /// <summary>
        /// The encoding is declared as UTF-8 in both the XML prolog and the meta tag. Anything
        /// inserted between Header and Footer has to be well-formed XHTML for the Strict doctype.
        /// </summary>
        internal const string Header =
            "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n" +
            "<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Strict//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-strict.dtd\">\n" +
            "<html xmlns=\"http://www.w3.org/1999/xhtml\">\n" +
            "<head>\n<meta http-equiv=\"Content-Type\" content=\"text/html; charset=UTF-8\" />\n" +
            "<title>Structurizer: tile and glue report</title>\n</head>\n" +
            "<body>\n";

        /// <summary>
        /// Closes the body and html elements that Header opens.
        /// </summary>
        internal const string Footer = "\n</body>\n</html>\n";
    }
}
