/*
 * Common base for the text template tree, requiring every node to have a non-empty caption.
 */
using System;

namespace draderex.DataContainerContract
{
  public abstract class TextTemplateBase
  {
    protected TextTemplateBase(string caption)
    {
      if (string.IsNullOrEmpty(caption))
        throw new ArgumentNullException(nameof(caption));

      Caption = caption;
    }

    public string Caption { get; private set; }
  }
}
