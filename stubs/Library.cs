// Stand-in, an empty assembly, for each Produire runtime library that MainClass loads and nothing calls into.
