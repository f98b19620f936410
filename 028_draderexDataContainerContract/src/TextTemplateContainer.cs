/*
 * Branch node of the text template tree: a caption plus a non-null sequence of child nodes of any
 * template kind.
 */
using System;
using System.Collections.Generic;

namespace draderex.DataContainerContract
{
  public class TextTemplateContainer : TextTemplateBase
  {
    public TextTemplateContainer(string caption, IEnumerable<TextTemplateBase> items) : base(caption)
    {
      if (items == null)
        throw new ArgumentNullException(nameof(items));

      Items = items;
    }

    public IEnumerable<TextTemplateBase> Items { get; private set; }
  }
}
