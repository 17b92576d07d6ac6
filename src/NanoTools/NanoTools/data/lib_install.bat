@echo off
rem NanoTools のツールを WSL Ubuntu の ~/nanotools に入れる (パスは ToolsUtil.cs と同じ)
rem Ubuntu のパッケージにあるものはそれを使い、ないものは各ツールのリリースから入れる
wsl.exe -u root apt-get install -y build-essential cmake git wget unzip zlib1g-dev libbz2-dev liblzma-dev libncurses5-dev libcurl4-openssl-dev python python-pip python-dev cython python3-pip default-jre gnuplot bwa canu nanopolish porechop sniffles
bash.exe -c "mkdir -p ~/nanotools/bin && cd ~/nanotools/bin && for t in bwa canu gnuplot java nanopolish porechop python2 sniffles; do ln -sf $(command -v $t) $t; done"
bash.exe -c "pip2 install --user poretools && ln -sf ~/.local/bin/poretools ~/nanotools/bin/poretools"
bash.exe -c "pip3 install --user nanosv && ln -sf ~/.local/bin/NanoSV ~/nanotools/bin/NanoSV"
bash.exe -c "cd /tmp && wget -q https://github.com/samtools/samtools/releases/download/1.9/samtools-1.9.tar.bz2 && tar xjf samtools-1.9.tar.bz2 && cd samtools-1.9 && ./configure --prefix=$HOME/nanotools/samtools && make && make install && cd htslib-1.9 && ./configure --prefix=$HOME/nanotools/samtools && make && make install"
bash.exe -c "cd ~/nanotools && git clone https://github.com/andyrimmer/Platypus.git && cd Platypus && C_INCLUDE_PATH=$HOME/nanotools/samtools/include LIBRARY_PATH=$HOME/nanotools/samtools/lib make"
bash.exe -c "cd /tmp && git clone https://github.com/isovic/graphmap.git && cd graphmap && make modules && make && cp bin/Linux-x64/graphmap ~/nanotools/bin/graphmap"
bash.exe -c "cd /tmp && wget -q -O SNVSniffer.tar.gz https://sourceforge.net/projects/snvsniffer/files/latest/download && mkdir -p SNVSniffer && tar xzf SNVSniffer.tar.gz -C SNVSniffer && cp $(find SNVSniffer -type f -name SNVSniffer | head -n 1) ~/nanotools/bin/SNVSniffer"
bash.exe -c "cd ~/nanotools && wget -q https://snpeff.blob.core.windows.net/versions/snpEff_v4_3t_core.zip && unzip -o snpEff_v4_3t_core.zip && rm snpEff_v4_3t_core.zip"
