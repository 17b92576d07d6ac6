@echo off
rem WSL に Ubuntu 18.04 を入れて既定にし、パッケージ一覧を新しくする
wsl.exe --install -d Ubuntu-18.04
wsl.exe --set-default Ubuntu-18.04
wsl.exe -u root apt-get update
