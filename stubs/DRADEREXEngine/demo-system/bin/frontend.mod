; Stand-in for the frontend module of the DRADEREX demo system (stubs/DRADEREXEngine): the link handler (003)
; only checks that it exists.
