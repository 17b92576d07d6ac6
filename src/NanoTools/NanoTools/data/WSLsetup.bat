@echo off
rem Windows Subsystem for Linux を有効にし、Ubuntu 18.04 を入れる (管理者として実行し、終わったら再起動する)
dism.exe /online /enable-feature /featurename:Microsoft-Windows-Subsystem-Linux /all /norestart
wsl.exe --install -d Ubuntu-18.04
