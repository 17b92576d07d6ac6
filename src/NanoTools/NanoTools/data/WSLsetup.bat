@echo off
rem Windows Subsystem for Linux を有効にし、Ubuntu 18.04 を入れる (管理者として実行し、終わったら再起動する)
rem 管理者でなければ、管理者として自分をもう一度起動し、それが終わるまで待って終わる
net session >nul 2>&1
if errorlevel 1 (
    powershell.exe -NoProfile -Command "Start-Process -FilePath '%~f0' -Verb RunAs -Wait"
    exit /b
)
dism.exe /online /enable-feature /featurename:Microsoft-Windows-Subsystem-Linux /all /norestart
wsl.exe --install -d Ubuntu-18.04
