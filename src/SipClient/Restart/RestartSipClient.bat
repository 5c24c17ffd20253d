@echo off
rem Started by MainWindow.RestartViaBatchFile beside SipClient.exe: waits for the running client
rem to close, then starts it again.
timeout /t 5 /nobreak > nul
start "" "%~dp0SipClient.exe"
