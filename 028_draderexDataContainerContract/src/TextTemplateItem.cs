/*
 * Leaf node of the text template tree, carrying a caption and the non-empty ID used to fetch its
 * text.
 */
using System;

namespace draderex.DataContainerContract
{
  public class TextTemplateItem : TextTemplateBase
  {
    public TextTemplateItem(string textTemplateId, string caption) : base(caption)
    {
      if (string.IsNullOrEmpty(textTemplateId))
        throw new ArgumentNullException(nameof(textTemplateId));

      TextTemplateId = textTemplateId;
    }

    public string TextTemplateId { get; private set; }
  }
}
