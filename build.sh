#!/bin/bash
# Builds build/ProcessTsuisekiKun.exe, with the stand-in Produire runtime libraries packed into its resource.
set -e
cd "$(dirname "$0")"
mkdir -p build
resx=build/PApplication.resx
cat > $resx <<'XML'
<root>
  <resheader name="resmimetype"><value>text/microsoft-resx</value></resheader>
  <resheader name="reader"><value>System.Resources.ResXResourceReader, System.Windows.Forms</value></resheader>
  <resheader name="writer"><value>System.Resources.ResXResourceWriter, System.Windows.Forms</value></resheader>
XML
for library in utopiat.Host:0.1 Produire.Core:0.1 Produire.WinControl:1.0 utopiat.Control:1.0 Produire.Data.Base:1.0 Produire.Data.Grid:1.0
do
    name=${library%:*}
    source=stubs/Library.cs
    [ $name = Produire.Core ] && source=stubs/Produire.Core.cs
    mcs -nologo -target:library -out:build/$name.dll $source
    echo "  <data name=\"$name, Version=${library#*:}.0.0, Culture=neutral, PublicKeyToken=cdfd51753ea89a11\" type=\"System.Resources.ResXFileRef, System.Windows.Forms\"><value>$name.dll;System.Byte[], mscorlib</value></data>" >> $resx
done
echo '</root>' >> $resx
resgen $resx build/ProcessTsuisekiKun.PApplication.resources
mcs -nologo -out:build/ProcessTsuisekiKun.exe -r:build/Produire.Core.dll -r:System.Windows.Forms \
    -resource:build/ProcessTsuisekiKun.PApplication.resources \
    -resource:src/ProcessTsuisekiKun/ProcessTsuisekiKun.rdrx,ProcessTsuisekiKun.ProcessTsuisekiKun.rdrx \
    src/ProcessTsuisekiKun/*.cs
