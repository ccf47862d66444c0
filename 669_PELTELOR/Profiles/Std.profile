<Profile>
  <!-- The visual styles editor's plug-ins: the visual element repository and profiles (665), the visual styles (668), the version compatibility manager (084), the visual tools' utilities (416) and the keyed message service (074). -->
  <PlugIn Guid="{a19b6b6e-e6d1-6d37-2682-1701bc37f938}" Version="Newest" />
  <PlugIn Guid="{c8d0bc5a-2bb7-2713-26ca-5de1e5964b53}" Version="Newest" />
  <PlugIn Guid="{eaf73f8f-52fc-16a1-0699-0895685a4715}" Version="Newest" />
  <PlugIn Guid="{C075B336-3867-4f52-A520-7A5623C32292}" Version="Newest" />
  <PlugIn Guid="{6c8e1683-89b2-32d7-cc78-427b51f93153}" Version="Newest" />
</Profile>
