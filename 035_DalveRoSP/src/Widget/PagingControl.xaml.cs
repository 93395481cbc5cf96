/*
 * A WPF user control that holds the state and commands of a paging bar: the choices for page size,
 * the chosen page size, the current page index, a page-count text and five navigation commands.
 * Each value is a dependency property, so a host can bind or set it and the control's markup can
 * bind to it. The code-behind never computes or checks these values and never runs the commands.
 * It only stores them and hands them back, so the host must keep the page index, the page size and
 * the page-count text consistent.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DalveRo.SP.Widget
{
    internal partial class PagingControl : UserControl
    {
        /// <summary>
        /// Registered without metadata, so its default is null until a host supplies a sequence; an
        /// empty sequence is stored as is.
        /// </summary>
        public static DependencyProperty ItemsPerPageOptionsProperty = DependencyProperty
                                                                          .Register("ItemsPerPageOptions",
                                                                                    typeof(IEnumerable<int>),
                                                                                    typeof(PagingControl));

        /// <summary>
        /// Registered as int with no metadata, so the default is 0 and the getter returns 0 until a
        /// value is set.
        /// </summary>
        public static readonly DependencyProperty ItemsPerPageProperty = DependencyProperty
                                                                            .Register("ItemsPerPage",
                                                                                      typeof(int),
                                                                                      typeof(PagingControl)
                                                                                    );

        /// <summary>
        /// No range check or coercion is registered, so any int, including a negative one or one
        /// past the last page, is stored unchanged.
        /// </summary>
        public static readonly DependencyProperty PageIndexProperty = DependencyProperty
                                                                            .Register("PageIndex",
                                                                                      typeof(int),
                                                                                      typeof(PagingControl)
                                                                                    );

        /// <summary>
        /// Stored as plain text and never derived from ItemsPerPage or PageIndex here, so it shows
        /// only what the host assigns; the default is null.
        /// </summary>
        public static readonly DependencyProperty NumberOfPagesTextProperty = DependencyProperty
                                                                                .Register("NumberOfPagesText",
                                                                                          typeof(string),
                                                                                          typeof(PagingControl)
                                                                                        );

        /// <summary>
        /// This command property and the next three share one pattern: an ICommand slot with an
        /// explicit null default, so a button bound to it does nothing until a host assigns a
        /// command.
        /// </summary>
        public static DependencyProperty MoveToFirstPageCommandProperty = DependencyProperty
                                                                             .Register("MoveToFirstPageCommand",
                                                                                       typeof(ICommand),
                                                                                       typeof(PagingControl),
                                                                                       new PropertyMetadata(null)
                                                                                     );

        public static DependencyProperty MoveToLastPageCommandProperty = DependencyProperty
                                                                            .Register("MoveToLastPageCommand",
                                                                                      typeof(ICommand),
                                                                                      typeof(PagingControl),
                                                                                      new PropertyMetadata(null)
                                                                                    );

        public static DependencyProperty MoveToPrevPageCommandProperty = DependencyProperty
                                                                            .Register("MoveToPrevPageCommand",
                                                                                      typeof(ICommand),
                                                                                      typeof(PagingControl),
                                                                                      new PropertyMetadata(null)
                                                                                    );

        public static DependencyProperty MoveToNextPageCommandProperty = DependencyProperty
                                                                            .Register("MoveToNextPageCommand",
                                                                                      typeof(ICommand),
                                                                                      typeof(PagingControl),
                                                                                      new PropertyMetadata(null)
                                                                                    );

        /// <summary>
        /// Same pattern as the other navigation commands, with a null default; any command
        /// parameter, such as a target page, is left to the bound command.
        /// </summary>
        public static DependencyProperty MoveToPageCommandProperty = DependencyProperty
                                                                        .Register("MoveToPageCommand",
                                                                                  typeof(ICommand),
                                                                                  typeof(PagingControl),
                                                                                  new PropertyMetadata(null)
                                                                                );

        /// <summary>
        /// The constructor only builds the elements declared in this partial class's XAML; property
        /// values arrive later from setters or bindings.
        /// </summary>
        public PagingControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This and the other CLR properties forward to GetValue and SetValue; WPF bindings and
        /// styles write the dependency property directly and bypass these wrappers, so logic added
        /// to a setter here would not run for bound values.
        /// </summary>
        public IEnumerable<int> ItemsPerPageOptions
        {
            get { return (IEnumerable<int>) GetValue(ItemsPerPageOptionsProperty); }
            set { SetValue(ItemsPerPageOptionsProperty, value); }
        }

        /// <summary>
        /// The getter turns the stored value into text and parses it back. For example, a stored 25
        /// becomes "25" and then 25, and the default 0 comes back as 0. The setter stores the int
        /// without conversion.
        /// </summary>
        public int ItemsPerPage
        {
            get { return int.Parse(GetValue(ItemsPerPageProperty).ToString()); }
            set { SetValue(ItemsPerPageProperty, value); }
        }

        /// <summary>
        /// Uses the same text round trip as ItemsPerPage, so a stored 3 is read back as 3; setting
        /// a value does not notify the commands or update NumberOfPagesText.
        /// </summary>
        public int PageIndex
        {
            get { return int.Parse(GetValue(PageIndexProperty).ToString()); }
            set { SetValue(PageIndexProperty, value); }
        }

        public string NumberOfPagesText
        {
            get { return (string) GetValue(NumberOfPagesTextProperty); }
            set { SetValue(NumberOfPagesTextProperty, value); }
        }

        public ICommand MoveToFirstPageCommand
        {
            get { return (ICommand) GetValue(MoveToFirstPageCommandProperty); }
            set { SetValue(MoveToFirstPageCommandProperty, value); }
        }

        public ICommand MoveToLastPageCommand
        {
            get { return (ICommand) GetValue(MoveToLastPageCommandProperty); }
            set { SetValue(MoveToLastPageCommandProperty, value); }
        }

        public ICommand MoveToPrevPageCommand
        {
            get { return (ICommand) GetValue(MoveToPrevPageCommandProperty); }
            set { SetValue(MoveToPrevPageCommandProperty, value); }
        }

        public ICommand MoveToNextPageCommand
        {
            get { return (ICommand)GetValue(MoveToNextPageCommandProperty); }
            set { SetValue(MoveToNextPageCommandProperty, value); }
        }

        public ICommand MoveToPageCommand
        {
            get { return (ICommand) GetValue(MoveToPageCommandProperty); }
            set { SetValue(MoveToPageCommandProperty, value); }
        }
    }
}
