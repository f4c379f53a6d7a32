; A tiny installer that copies this script into its folder.
Name "Hola"
OutFile "hola-setup.exe"
InstallDir "$TEMP\Hola"
Section
  SetOutPath "$INSTDIR"
  File "hola.nsi"
SectionEnd
