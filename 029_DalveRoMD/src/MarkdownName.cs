namespace DalveRo.MD {
    /// <summary>
    /// Defines the markdown name. 
    /// </summary>
    public enum MarkdownName: byte
    {
        /// <summary>
        /// Block kinds start at 0 and inline kinds at 100, so a value below 100 is a block and the
        /// two groups never overlap.
        /// </summary>
        Document = 0,
        BlockQuote,
        List,
        ListItem,
        FencedCode,
        IndentedCode,
        HtmlBlock,
        Paragraph,
        AtxHeading,
        SetextHeading,
        ThematicBreak,
        ReferenceDefinition,
        YamlFrontMatter,
        LinkRefDefGroup,
        CustomContainer,
        // Names the highlighter uses for kinds listed above.
        HeadingBlock = AtxHeading, QuoteBlock = BlockQuote, CodeBlock = FencedCode, LinkRef = ReferenceDefinition,

        String = 100,
        SoftBreak,
        LineBreak,
        Code,
        RawHtml,
        Emphasis,
        Strong,
        Link,
        Image,
        Strikethrough,
        Placeholder,
        Insertion,
        Subscript,        
        Superscript,
        MarkedText,
        TaskList,
        AutoLink,
        // Names the highlighter uses for kinds listed above.
        CodeInline = Code, BoldEm = Strong, BoldEm2 = Strong, Insert = Insertion, Highlight = MarkedText, LinkDef = LinkLabel,

        /// <summary>
        /// Byte-sized enum, so values stay within 0 to 255; 255 marks an unknown kind.
        /// </summary>
        LinkLabel = 200,
        Unknown = 255,
    }
}
