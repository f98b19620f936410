<?xml version="1.0" encoding="utf-8"?>
<!-- Application style library "draderex95": no style sets of its own, the controls keep their default look. -->
<styleLibrary>
  <styleSets defaultStyleSet="Default">
    <styleSet name="Default" />
  </styleSets>
</styleLibrary>
